/*
 * Keeps a drop-down of reference frames in step with the reference frame manager. Subscribe stores
 * the manager, builds the sorter and registers the handlers, and each handler moves onto the
 * control's thread before calling UpdateMenu. UpdateMenu asks
 * GetFilteredAndSortedFramesOfReference for the frames to show and uses IsDifferent to skip the
 * rebuild when that set is unchanged. Otherwise it refills the items, with icons chosen by
 * GetImageTypeForReferenceFrameUID, and restores a selection. m_UIFramesOfReference holds the last
 * list shown and is the baseline for the next comparison, and nothing is built until Subscribe has
 * stored a manager.
 */
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.UID;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace Ixmebex.UIControls
{
    /// <summary>
    /// Builds on MenuCombo, whose Clear, AddItem, AddSeparator, SelectedItemUID and ComboSize
    /// members hold the items and the selection this class manages.
    /// </summary>
    public class StatelessFrameOfReferenceCombo : MenuCombo
    {
        /// <summary>
        /// Null until Subscribe runs; UpdateMenu and UnSubscribe both check it before use.
        /// </summary>
        private IReferenceFrameManager m_ReferenceFrameManager = null;
        /// <summary>
        /// Created in Subscribe from the manager and handed to List.Sort, so it alone decides the
        /// item order and therefore where separators fall.
        /// </summary>
        private ReferenceFrameUIDSorter m_ReferenceFrameUIDSorter = null;

        /// <summary>
        /// The list last shown, not the manager's live state; it stays null until the first
        /// rebuild, which makes IsDifferent report a change on that first call.
        /// </summary>
        private List<ReferenceFrameUID> m_UIFramesOfReference = null;
        /// <summary>
        /// Returns the stored list itself, so a caller that edits it also changes the baseline that
        /// IsDifferent compares against.
        /// </summary>
        public List<ReferenceFrameUID> UIFramesOfReference
        {
            get { return m_UIFramesOfReference; }
        }

        #region Construction

        /// <summary>
        /// Default constructor
        /// </summary>
        public StatelessFrameOfReferenceCombo()
        {
            // Only designer setup runs here; the control stays empty until Subscribe has been
            // called and a frame event or a direct UpdateMenu call fills it.
            InitializeComponent();
        }

        /// <summary>
        /// Called after creation to get a reference to the Reference Frame Manager interface
        /// </summary>
        /// <param name="iRFM"></param>
        public void Subscribe(IReferenceFrameManager iRFM)
        {
            //Store reference
            m_ReferenceFrameManager = iRFM;

            //Set up the sort class used to produce the correct sorting order
            m_ReferenceFrameUIDSorter = new ReferenceFrameUIDSorter(m_ReferenceFrameManager);

            //Subscribe to events of interest we need to know about
            m_ReferenceFrameManager.SubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler, 0);
            m_ReferenceFrameManager.SubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler, 0);
            m_ReferenceFrameManager.SubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler, 0);
        }

        /// <summary>
        /// Unsubscribe from events
        /// </summary>
        public override void UnSubscribe()
        {
            //Unsubscribe
            if (m_ReferenceFrameManager != null)
            {
                // Removes the handlers registered in Subscribe, using the same manager calls; this
                // is skipped when Subscribe never ran, and the base class clean-up runs either
                // way.
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler);
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler);
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler);
            }

            //Let the base class do it's thing too
            base.UnSubscribe();
        }
        #endregion

        #region Event handling

        /// <summary>
        /// Event notifying that a new Frame of Reference has been added
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eaList"></param>
        public void ReferenceFrameAddedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                // Events can arrive on a thread other than the control's, so the call is re-posted
                // to the control with the same sender and arguments; the re-entered handler then
                // takes the else branch and rebuilds on the control's thread.
                if (FormHelper.InvokeRequired(this) == true)
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameAddedHandler), sender, eaList);
                }
                else
                {
                    UpdateMenu();
                }
            }
            catch (Exception exc)
            {
                // Exceptions are logged and not rethrown, so a failing rebuild never propagates
                // back to the code that raised the event.
                WindowsEvent.Log(exc);
            }
        }

        /// <summary>
        /// Event notifying that an existing Frame of Reference has been deleted
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eaList"></param>
        public void ReferenceFrameDeletedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                // Same thread hand-off as the added handler: re-post when needed, otherwise
                // rebuild directly.
                if (FormHelper.InvokeRequired(this) == true)
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameDeletedHandler), sender, eaList);
                }
                else
                {
                    UpdateMenu();
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }

        /// <summary>
        /// Event to notify when an existing Frame of Reference has been changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eaList"></param>
        public void ReferenceFrameChangedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                // Same thread hand-off as the other handlers; all three lead to the same full
                // rebuild.
                if (FormHelper.InvokeRequired(this) == true)
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameChangedHandler), sender, eaList);
                }
                else
                {
                    UpdateMenu();
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }
        #endregion

        /// <summary>
        /// Rebuilds the menu from the current frames of reference, keeping the selection where possible
        /// </summary>
        public void UpdateMenu()
        {
            try
            {
                //m_ReferenceFrameManager should never be null, but don't assume
                if (m_ReferenceFrameManager == null)
                {
                    // Returns silently before Subscribe, leaving any existing items and selection
                    // untouched.
                    return;
                }

                //retain the previously selected reference frame in case it still exists
                ReferenceFrameUID lastSelectedFrameRefUID = SelectedItemUID;

                //Store the list of things here so it can be tested as we go and the GUI part of the function left alone for now.
                List<ReferenceFrameUID> newUIFramesOfReference = GetFilteredAndSortedFramesOfReference();

                // Returning here leaves the items and the selection exactly as they were, so the
                // user's choice survives events that do not change the set of frames shown.
                bool DifferenceFound = IsDifferent(m_UIFramesOfReference, newUIFramesOfReference);
                if (!DifferenceFound)
                {
                    return;
                }

                //Now we have a list that is different get the detailed GUI updated
                m_UIFramesOfReference = newUIFramesOfReference;

                //Variables to track last selection
                ReferenceFrameUID worldframeUID = null;

                // Becomes true only if the previous selection is still in the new list; it is
                // checked ahead of the world frame when the selection is restored.
                bool lastFrameFound = false;

                //Remove items but don't reset the selected item
                Clear();

                // Concrete type of the last item added; null before the first item, so no
                // separator is placed ahead of the list.
                Type prevType = null;

                //Loop through the frame of reference UIDs inserting new items as appropriate
                foreach (ReferenceFrameUID rfUID in m_UIFramesOfReference)
                {
                    //Track if we find the world item after adding it
                    if (rfUID as WorldReferenceFrameUID != null)
                    {
                        // If more than one world frame is present, the last one in sorted order is
                        // the one kept.
                        worldframeUID = rfUID;
                    }

                    //Track if we still have the last selected item 
                    if (rfUID == lastSelectedFrameRefUID)
                    {
                        lastFrameFound = true;
                    }

                    //Get the IReferenceFrame interface for describing things
                    IReferenceFrame iRF = m_ReferenceFrameManager.GetReferenceFrame(rfUID);

                    // A frame the manager cannot resolve adds no item and leaves prevType
                    // unchanged, so it cannot cause a separator.
                    if (iRF != null)
                    {
                        //Get the image we want
                        ImageProvider.ImageSize imageSize = (ComboSize == ComboSize.Large ? ImageProvider.ImageSize.Large : ImageProvider.ImageSize.Small);
                        // The icon size follows the combo's Large or Small setting, and a UID type
                        // with no matching branch gets ImageType.NotDefined.
                        Image frameImage = ImageProvider.GetJobImage(GetImageTypeForReferenceFrameUID(rfUID), imageSize, ImageProvider.ImageState.Normal);
                        Type currType = rfUID.GetType();
                        // A separator goes in at every change of concrete type between consecutive
                        // items. For example, types A, A, B, B, C give separators before the first
                        // B and before C; any grouping therefore depends on the sorter placing
                        // same-typed entries together.
                        if (prevType != null && currType != prevType)
                        {
                            AddSeparator();
                        }

                        //Fire the item into the menu
                        AddItem(rfUID, iRF.GetName(), frameImage);
                        prevType = currType;
                    }
                }

                //Apply sensible selection
                if (lastFrameFound == true)
                {
                    // Selection priority is the previous selection, then the world frame, then the
                    // first sorted entry, else nothing. For example, if the selected waypoint was
                    // deleted and a world frame exists, the world frame becomes selected.
                    SelectedItemUID = lastSelectedFrameRefUID;
                }
                else if (worldframeUID != null)
                {
                    SelectedItemUID = worldframeUID;
                }
                else if (m_UIFramesOfReference.Count > 0)
                {
                    SelectedItemUID = m_UIFramesOfReference[0];
                }
                else
                {
                    // Reached only when the filtered list is empty.
                    SelectedItemUID = null;
                }
            }
            catch (Exception exc)
            {
                //Handled
                WindowsEvent.Log(exc);
            }
        }

        /// <summary>
        /// Keeps vehicle, world and waypoint frames plus beacon devices from the uncloaked frames,
        /// drops every other type, then sorts the result with the sorter built in Subscribe. For
        /// example, a TransceiverDeviceUID that is not also one of the kept types never appears in
        /// the combo.
        /// </summary>
        private List<ReferenceFrameUID> GetFilteredAndSortedFramesOfReference()
        {
            //Gets a filtered and sorted list of frames of reference
            List<ReferenceFrameUID> frames = m_ReferenceFrameManager.GetAllUncloakedReferenceFrames();

            List<ReferenceFrameUID> filteredList = new List<ReferenceFrameUID>();
            //Filter out things we don't need to see
            foreach (ReferenceFrameUID rfUID in frames)
            {
                if (rfUID as VehicleReferenceFrameUID != null || rfUID as WorldReferenceFrameUID != null || rfUID as WayPointReferenceFrameUID != null)
                {
                    filteredList.Add(rfUID);
                }
                else
                {
                    if (rfUID as BeaconDeviceUID != null)
                    {
                        filteredList.Add(rfUID);
                    }
                }
            }

            // Sorting here also fixes the grouping, because UpdateMenu adds a separator at each
            // change of concrete type.
            filteredList.Sort(m_ReferenceFrameUIDSorter);
            return filteredList;
        }

        /// <summary>
        /// Determines an appropriate image to show for the range of known Frame of Reference types
        /// </summary>
        /// <param name="rfUID"></param>
        /// <returns></returns>
        private ImageProvider.ImageType GetImageTypeForReferenceFrameUID(ReferenceFrameUID rfUID)
        {
            // The first matching check wins, so for a UID type that derives from another listed
            // type, the branch checked earlier decides the icon.
            ImageProvider.ImageType imageType = ImageProvider.ImageType.NotDefined;

            if (rfUID as WorldReferenceFrameUID != null)
            {
                imageType = ImageProvider.ImageType.World;
            }
            else if (rfUID as ArrayReferenceFrameUID != null)
            {
                imageType = ImageProvider.ImageType.Project;
            }
            else if (rfUID as RigReferenceFrameUID != null)
            {
                imageType = ImageProvider.ImageType.Rig;
            }
            else if (rfUID as ShipReferenceFrameUID != null)
            {
                imageType = ImageProvider.ImageType.Ship;
            }
            else if (rfUID as ROVReferenceFrameUID != null)
            {
                imageType = ImageProvider.ImageType.ROV;
            }
            else if (rfUID as StructureReferenceFrameUID != null)
            {
                imageType = ImageProvider.ImageType.Structure;
            }
            else if (rfUID as AUVReferenceFrameUID != null)
            {
                imageType = ImageProvider.ImageType.AUV;
            }
            else if (rfUID as TowfishReferenceFrameUID != null)
            {
                imageType = ImageProvider.ImageType.Towfish;
            }
            else if (rfUID as USVReferenceFrameUID != null)
            {
                imageType = ImageProvider.ImageType.USV;
            }
            else if (rfUID as BeaconDeviceUID != null)
            {
                imageType = ImageProvider.ImageType.Beacon;
            }
            else if (rfUID as TransceiverDeviceUID != null)
            {
                imageType = ImageProvider.ImageType.Transceiver;
            }
            else if (rfUID as PositionDeviceUID != null)
            {
                imageType = ImageProvider.ImageType.Position;
            }
            else if (rfUID as PitchRollDeviceUID != null)
            {
                imageType = ImageProvider.ImageType.PitchRoll;
            }
            else if (rfUID as ERA_DeviceUID != null)
            {
                imageType = ImageProvider.ImageType.ERADevice;
            }
            else if (rfUID as HeadingDeviceUID != null)
            {
                imageType = ImageProvider.ImageType.Azimuth;
            }
            else if (rfUID as TODDeviceUID != null)
            {
                imageType = ImageProvider.ImageType.TOD;
            }
            else if (rfUID as NavControllerDeviceUID != null)
            {
                imageType = ImageProvider.ImageType.Compass;
            }
            else if (rfUID as WayPointReferenceFrameUID != null)
            {
                imageType = ImageProvider.ImageType.Waypoint;
            }
            else if (rfUID as DeploymentMachineDeviceUID != null)
            {
                imageType = ImageProvider.ImageType.DeploymentMachine;
            }
            else if (rfUID as SignalTowerDeviceUID != null)
            {
                imageType = ImageProvider.ImageType.SignalTower;
            }
            else if (rfUID as SoundSpeedDeviceUID != null)
            {
                imageType = ImageProvider.ImageType.SoundSpeed;
            }
            else
            {
                imageType = ImageProvider.ImageType.NotDefined;
            }

            return imageType;
        }
        /// <summary>
        /// Treats the lists as sets. A null on either side or a count mismatch counts as a change;
        /// otherwise a change is reported only if some new entry is missing from the old list under
        /// default equality. For example, old [A,B] and new [B,A] report no change, so a reorder
        /// alone never rebuilds the menu.
        /// </summary>
        private bool IsDifferent(List<ReferenceFrameUID> oldTree, List<ReferenceFrameUID> newTree)
        {
            bool diffFound = false;
            if (oldTree != null && newTree != null)
            {
                if (oldTree.Count == newTree.Count)
                {
                    foreach (ReferenceFrameUID rfuid in newTree)
                    {
                        if (!oldTree.Contains(rfuid))
                        {
                            diffFound = true;
                            break;
                        }
                    }
                }
                else
                {
                    diffFound = true;
                }
            }
            else
            {
                diffFound = true;
            }
            return diffFound;
        }
        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit Dispose, not when called from a
            // finalizer; the base call always runs so MenuCombo can release its own resources.
            if (disposing && components != null)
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
            // StatelessFrameOfReferenceCombo
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = "StatelessFrameOfReferenceCombo";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
