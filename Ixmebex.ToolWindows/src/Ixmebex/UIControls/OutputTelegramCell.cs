/*
 * Drives one report-settings row whose visible choices follow the enable checkbox, the selected
 * source and the selected frame of reference. Toggling the checkbox shows or hides each combo with
 * its label and then raises EnableCheckBoxChangedEvent with the item and report UIDs. A source
 * change either locks the frame and orientation to world and latitude/longitude, or reloads the
 * frames the report device allows; that reload in turn rebuilds the orientation list, as does a
 * frame change. TrackableItemUID, ReportUID and DeviceProvider must be set before any selection
 * changes, because the handlers read them. UserModified combines the modified flags of all six
 * editable controls.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.ReportsInterface;
using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.UI.Controls;
using Ixmebex.UI.Controls.Simple;

#endregion

namespace Ixmebex.UIControls
{
    public partial class OutputTelegramCell
        :
        BaseUserControl
    {

        #region Delegates

        /// <summary>
        /// Signature of EnableCheckBoxChangedEvent; bState carries the checkbox's Checked value at
        /// the moment the event is raised.
        /// </summary>
        public delegate void EnableCheckBoxChangedDelegate(ReferenceFrameUID trackableItemUID, ReportDeviceUID reportUID, bool bState);

        #endregion
        #region Events

        /// <summary>
        /// Raised from EnableCheckBox_CheckedChanged on every toggle, after visibility has been
        /// updated.
        /// </summary>
        public event EnableCheckBoxChangedDelegate EnableCheckBoxChangedEvent;

        #endregion

        #region Constructors (1)

        public OutputTelegramCell()
        {
            InitializeComponent();

            TrackableItemUID = null;
            ReportUID = null;
            EnableCheckBox.Checked = false;
            // Runs the checkbox handler directly so the row starts in its unchecked layout with
            // every combo and label hidden; no subscriber can exist yet, so the event is not
            // raised here.
            EnableCheckBox_CheckedChanged(null, null);

            // Resets the modified flags so the programmatic setup above does not count as a user
            // edit in UserModified.
            Helpers.ClearUserModified(Controls);

            // Attached only after the initial setup, so nothing above reaches these handlers; both
            // are detached again in Dispose.
            SourceComboBox.SelectionChangedEvent += new System.Windows.Controls.SelectionChangedEventHandler(SourceComboBox_SelectionChangedEvent);
            FrameOfReferenceComboBox.ComboBox.SelectionChangedEvent += new System.Windows.Controls.SelectionChangedEventHandler(ComboBox_SelectionChangedEvent);
        }

        #endregion

        #region Properties (3)

        /// <summary>
        /// Item whose settings this row edits; it is passed to the report device to query frames,
        /// orientations and stored values, and it is excluded from its own frame list.
        /// </summary>
        public Ixmebex.UID.ReferenceFrameUID TrackableItemUID { get; set; }

        public Ixmebex.UID.ReportDeviceUID ReportUID { get; set; }

        /// <summary>
        /// Used to look up the report device for ReportUID; the orientation and source handlers
        /// read it without a null check, so it must be set before they run.
        /// </summary>
        public Ixmebex.DeviceManager.Interface.IDeviceProvider DeviceProvider { get; set; }

        #endregion

        #region Methods (12)

        protected override void SettingDayTimeColorsChanged()
        {
            base.SettingDayTimeColorsChanged();

            // Reapplies the combo colours for the current colour-scheme setting across the child
            // controls, then repaints.
            Ixmebex.UI.Helpers.UACHelper.SetProteusComboColours(Controls, Ixmebex.UIControls.Properties.Settings.Default.ColourScheme);

            Invalidate();
        }

        /// <summary>
        /// Also true when this class forced a selection itself, because it sets the same flags when
        /// it replaces a stored frame or orientation.
        /// </summary>
        public bool UserModified
        {
            get
            {
                return (MobilityStatusComboBox.UserModified ||
                    IndexComboBox.UserModified ||
                    FrameOfReferenceComboBox.ComboBox.UserModified ||
                    OrientationComboBox.UserModified ||
                    SourceComboBox.UserModified ||
                    EnableCheckBox.UserModified);
            }
        }

        /// <summary>
        /// True only when both UIDs are set, the item is a BeaconDeviceUID and the mobility combo
        /// holds more than one entry; a beacon with a single mobility choice gives false, so that
        /// combo stays hidden.
        /// </summary>
        public bool TelegramSupportsUserDefinedMobilityStatus()
        {
            bool bSupports = false;

            if ((ReportUID != null) && (TrackableItemUID != null))
            {
                if ((TrackableItemUID is Ixmebex.UID.BeaconDeviceUID) && (MobilityStatusComboBox.Count > 1))
                {
                    bSupports = true;
                }
            }

            return bSupports;
        }

        void ComboBox_SelectionChangedEvent(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            ConfigureOrientationOptionsForCurrentReport();
        }

        /// <summary>
        /// Starts from the orientations the report offers for the item and removes those invalid
        /// for the chosen source and frame. It then refills the combo and restores the stored
        /// orientation, or falls back to the first entry. It does nothing while no frame is
        /// selected.
        /// </summary>
        void ConfigureOrientationOptionsForCurrentReport()
        {
            Ixmebex.UID.ReferenceFrameUID currentFOR = FrameOfReferenceComboBox.SelectedFrameOfReference;
            if (currentFOR != null)
            {
                IReport iReport = DeviceProvider.GetDevice(ReportUID) as IReport;
                List<Ixmebex.DeviceManager.ReportsInterface.ReportOrientation> availableOrientations = iReport.GetAvailableOrientations(TrackableItemUID);

                if (SourceComboBox.SelectedItem != null)
                {
                    string strSelectedSource = SourceComboBox.SelectedItem as string;
                    // Maps the displayed source text back to its ReportSource value through the
                    // enum's description attributes.
                    ReportSource eGPSOrINS = (ReportSource)EnumSupport.GetEnumFromDescriptionAttribute(typeof(ReportSource), strSelectedSource);
                    if (eGPSOrINS == ReportSource.DevicePosition)
                    {
                        // eGPSOrINS means an INS device is supplying the report.
                        // An INS device only has a Latitude and Longitude so no KP, Heading, Pitch or Roll orientation options are valid.
                        availableOrientations.Remove(Ixmebex.DeviceManager.ReportsInterface.ReportOrientation.KP);
                        availableOrientations.Remove(Ixmebex.DeviceManager.ReportsInterface.ReportOrientation.HeadingPitchRoll);
                    }
                    else
                    {
                        // For any other source, latitude/longitude is offered only when the frame
                        // is the world frame.
                        if (!(currentFOR is Ixmebex.UID.WorldReferenceFrameUID))
                        {
                            availableOrientations.Remove(Ixmebex.DeviceManager.ReportsInterface.ReportOrientation.LatLong);
                        }

                        //Enforce some rules for how certain orientations are handled.
                        if ((currentFOR is Ixmebex.UID.BeaconDeviceUID) ||
                            (currentFOR is Ixmebex.UID.WayPointReferenceFrameUID))
                        {
                            // Example: a beacon frame offering KP, heading/pitch/roll and
                            // latitude/longitude keeps only heading/pitch/roll, because
                            // latitude/longitude was already removed above.
                            availableOrientations.Remove(Ixmebex.DeviceManager.ReportsInterface.ReportOrientation.KP);
                        }
                        else if (currentFOR is Ixmebex.UID.WorldReferenceFrameUID)
                        {
                            availableOrientations.Remove(Ixmebex.DeviceManager.ReportsInterface.ReportOrientation.KP);
                            if (availableOrientations.Count == 1)
                            {
                                //A single remaining orientation for the world frame is not offered; the combo gets hidden.
                                availableOrientations.Clear();
                            }
                        }
                    }
                }

                // The list is always rebuilt from scratch, so entries from a previous frame or
                // source never survive.
                OrientationComboBox.Clear();
                if (availableOrientations.Count > 0)
                {
                    // A single choice is still shown but disabled, leaving nothing to pick.
                    if (availableOrientations.Count > 1)
                    {
                        OrientationComboBox.IsEnabled = true;
                    }
                    else
                    {
                        OrientationComboBox.IsEnabled = false;
                    }
                    foreach (Ixmebex.DeviceManager.ReportsInterface.ReportOrientation eOrtientation in availableOrientations)
                    {
                        string strDescription = EnumSupport.GetDescriptionAttributeFromEnumValue(eOrtientation);
                        OrientationComboBox.Add(strDescription);
                    }
                    // Keeps the orientation stored on the report while it is still allowed;
                    // otherwise it selects the first entry and flags it so UserModified reports
                    // the forced change.
                    ReportOrientation currentlySelectedOrientation = iReport.GetOrientation(TrackableItemUID);
                    if (availableOrientations.Contains(currentlySelectedOrientation))
                    {
                        string strDescription = EnumSupport.GetDescriptionAttributeFromEnumValue(currentlySelectedOrientation);
                        OrientationComboBox.SelectedItem = strDescription;
                    }
                    else
                    {
                        if (availableOrientations.Count > 0)
                        {
                            OrientationComboBox.SelectedIndex = 0;
                            OrientationComboBox.UserModified = true;
                        }
                    }
                }
                else
                {
                    OrientationComboBox.IsEnabled = false;
                }


                // Also depends on the checkbox, so a rebuild while the row is disabled leaves the
                // combo and its label hidden.
                OrientationComboBox.IsVisible = ((EnableCheckBox.Checked) && (OrientationComboBox.Count > 0));
                OrientationLabel.Visible = OrientationComboBox.IsVisible;
            }
        }

        void EnableCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            bool bEnabled = EnableCheckBox.Checked;

            if (bEnabled)
            {
                EnableCheckBox.Text = "Enable";
                EnableCheckBox.Font = new Font(EnableCheckBox.Font, FontStyle.Bold);
            }
            else
            {
                EnableCheckBox.Text = "Enable";
                EnableCheckBox.Font = new Font(EnableCheckBox.Font, FontStyle.Regular);
            }

            // Each combo and its label appear only when the row is enabled and that combo has
            // entries, so an empty combo stays hidden even when the row is enabled.
            IndexComboBox.IsVisible = bEnabled && (IndexComboBox.Count > 0);
            IndexLabel.Visible = bEnabled && (IndexComboBox.Count > 0);

            FrameOfReferenceComboBox.Visible = bEnabled && (FrameOfReferenceComboBox.ComboBox.Count > 0);
            FrameLabel.Visible = bEnabled && (FrameOfReferenceComboBox.ComboBox.Count > 0);

            OrientationComboBox.IsVisible = bEnabled && (OrientationComboBox.Count > 0);
            OrientationLabel.Visible = bEnabled && (OrientationComboBox.Count > 0);

            // Source visibility follows the frame combo's item count, not its own.
            SourceComboBox.IsVisible = bEnabled && (FrameOfReferenceComboBox.ComboBox.Count > 0);
            SourceLabel.Visible = bEnabled && (FrameOfReferenceComboBox.ComboBox.Count > 0);

            // Mobility depends on the beacon and entry-count rule rather than on a simple count.
            MobilityStatusComboBox.IsVisible = bEnabled && TelegramSupportsUserDefinedMobilityStatus();
            MobilityStatusLabel.Visible = bEnabled && TelegramSupportsUserDefinedMobilityStatus();

            if (EnableCheckBoxChangedEvent != null)
            {
                EnableCheckBoxChangedEvent(TrackableItemUID, ReportUID, EnableCheckBox.Checked);
            }
        }

        void SourceComboBox_SelectionChangedEvent(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            string strSelectedSource = SourceComboBox.SelectedItem as string;
            ReportSource eGPSOrINS = (ReportSource)EnumSupport.GetEnumFromDescriptionAttribute(typeof(ReportSource), strSelectedSource);
            // The GPS/INS source locks frame and orientation; any other source restores the
            // report's full frame list, and nothing happens if the device is not an IReport.
            if (eGPSOrINS == ReportSource.DevicePosition)
            {
                OnlyShowWorldFrameAndLatLongOrientation();
            }
            else
            {
                IReport iReport = DeviceProvider.GetDevice(ReportUID) as IReport;
                if (iReport != null)
                {
                    ShowAvailableRefFramesAndOrientationsForTelegram(iReport);
                }
            }
        }

        /// <summary>
        /// Re-enables and refills the frame combo from the frame types the report allows for the
        /// item, excluding the item itself. It selects the report's stored frame or else the first
        /// entry, which it flags as modified, and ends by rebuilding the orientation list for that
        /// frame.
        /// </summary>
        private void ShowAvailableRefFramesAndOrientationsForTelegram(IReport iReport)
        {
            //If the source of the OutputTelegramCell was to provide 'eGPSOrINS' the FOR is locked to the World, and only WGS84
            //orientation is valid, so undo ..any changes that may have occurred if this was the source is now set as 'eProteusTargetUD'
            FrameOfReferenceComboBox.Enabled = true;

            //Get orientations and frames of references from IReport device.
            List<Type> listFrames = iReport.GetAvailableFrameOfReferenceTypes(TrackableItemUID);
            FrameOfReferenceComboBox.FrameOfReferenceTypeFilter = listFrames;
            FrameOfReferenceComboBox.ExcludedReferenceFrameUID = TrackableItemUID;
            FrameOfReferenceComboBox.UpdateContent();
            ReferenceFrameUID currentFOR = iReport.GetFrameOfReference(TrackableItemUID);
            if (currentFOR != null)
            {
                FrameOfReferenceComboBox.SelectedFrameOfReference = currentFOR;
            }
            else
            {
                FrameOfReferenceComboBox.SelectFirstItem();
                FrameOfReferenceComboBox.ComboBox.UserModified = true;
            }

            ConfigureOrientationOptionsForCurrentReport();
        }

        /// <summary>
        /// Disables the frame combo, filters it to the world frame type only, selects that single
        /// entry and marks it modified. It then disables the orientation combo and selects the
        /// latitude/longitude description text.
        /// </summary>
        public void OnlyShowWorldFrameAndLatLongOrientation()
        {
            //Only the WorldReferenceFrame can be FOR, Set the frame of reference to world frame.
            FrameOfReferenceComboBox.Enabled = false;
            FrameOfReferenceComboBox.FrameOfReferenceTypeFilter = new List<Type> { typeof(WorldReferenceFrameUID) };
            FrameOfReferenceComboBox.UpdateContent();
            FrameOfReferenceComboBox.SelectFirstItem();
            FrameOfReferenceComboBox.ComboBox.UserModified = true;

            //Only LatLong can be selected as Orientation, Set orientation to lat long.
            OrientationComboBox.IsEnabled = false;
            string strDescription = EnumSupport.GetDescriptionAttributeFromEnumValue(Ixmebex.DeviceManager.ReportsInterface.ReportOrientation.LatLong);
            OrientationComboBox.SelectedItem = strDescription;
        }

        #endregion

        #region Protected Methods (1)

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removing a newly created delegate works because delegate equality compares
                // target and method, so these lines detach the handlers attached in the
                // constructor.
                SourceComboBox.SelectionChangedEvent -= new System.Windows.Controls.SelectionChangedEventHandler(SourceComboBox_SelectionChangedEvent);
                FrameOfReferenceComboBox.ComboBox.SelectionChangedEvent -= new System.Windows.Controls.SelectionChangedEventHandler(ComboBox_SelectionChangedEvent);
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            
            base.Dispose(disposing);
        }

        #endregion
    }
}
