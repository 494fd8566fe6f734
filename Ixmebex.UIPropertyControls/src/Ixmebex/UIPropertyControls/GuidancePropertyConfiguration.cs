/*
 * Edits a guidance device's waypoint settings: a destination waypoint for every device, plus an
 * origin waypoint and an arrival circle radius only when the device reports IsRMB.
 * UpdateUIAfterDevicePropertyChanged hides or shows the RMB-only controls and refills both combos
 * from the reference frame manager. It then selects the entries whose UIDs match the device's
 * current values. ApplyChangedUISettings writes the selections back to the device and broadcasts
 * its full property set. Both paths look up the device again through PropertyContainer rather than
 * keeping it in a field.
 */
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.GuidanceInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.NReferenceFrame;
using Ixmebex.UID;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms.Integration;
using System.Linq;

namespace Ixmebex.UIPropertyControls
{
    /// <summary>
    /// Panel whose controls are built in InitializeComponent and whose values are refreshed from,
    /// and applied to, the device looked up through PropertyContainer.
    /// </summary>
    public class GuidancePropertyConfiguration : PropertyBase
    {
        private IContainer components;
        private ElementHost elementHost3;
        private UI.Controls.Simple.ProteusCombo m_OriginWayPointComboBoxHost;
        private UIControls.StandardLabel OriginWaypointLabel;
        private ElementHost elementHost1;
        private UI.Controls.Simple.ProteusCombo m_DestinationWayPointComboBoxHost;
        private UIControls.StandardLabel DestinationWaypointLabel;
        private UIControls.StandardGroupBox standardGroupBox1;
        private UIControls.StandardLabel ArrivalCircleLabel;
        private UIControls.RangeBox m_ArrivalCircleRangeBox;

        public GuidancePropertyConfiguration() : base()
        {
            InitializeComponent();

            this.SettingDayTimeColorsChanged();
            this.CanApplyRegardlessOfUILock = true;
        }

        /// <summary>
        /// Reference frame changes need no UI update here.
        /// </summary>
        /// <param name="args">The <see cref="ReferenceFrameChangedEventArgs"/> instance containing the event data.</param>
        public override void UpdateUIAfterReferenceFrameChanged(ReferenceFrameChangedEventArgs args)
        {
        }

        /// <summary>
        /// Determines whether selected device is an RMB
        /// </summary>
        /// <returns>true it the the selected device if a valid RMB</returns>
        private bool IsRMBDevice()
        {
            // Stays false when the lookup returns no IGuidance, so the RMB-only controls are
            // hidden and left unloaded.
            bool isRMB = false;

            IGuidance device = this.PropertyContainer.LookupDevice() as IGuidance;

            if (device != null)
            {
                isRMB = device.IsRMB();
            }

            return isRMB;
        }

        /// <summary>
        /// Removes RMB control from DPR UI, and vice versa
        /// </summary>
        private void UpdateControlVisibility()
        {
            // Only the origin and arrival circle controls are switched; the destination combo
            // stays visible for every device type.
            bool rmb = IsRMBDevice();
            ArrivalCircleLabel.Visible = rmb;
            m_ArrivalCircleRangeBox.Visible = rmb;
            m_OriginWayPointComboBoxHost.IsVisible = rmb;
            OriginWaypointLabel.Visible = rmb;
        }
        /// <summary>
        /// The order matters: the combos are refilled before any selection is made, and items are
        /// matched by UID, not by position.
        /// </summary>
        public override void UpdateUIAfterDevicePropertyChanged(DevicePropertyUpdateEventArgs args)
        {
            IGuidance guidanceDevice = PropertyContainer.LookupDevice() as IGuidance;
            if (guidanceDevice != null)
            {
                UpdateControlVisibility();

                PopulateWayPointCombos();

                BaseUID destUID = guidanceDevice.DestinationWayPointUID;
                // Linear search that stops at the first match. With items [A, B, C] and a
                // destination UID equal to B's, SelectedIndex becomes 1. If no item matches, this
                // loop sets no index.
                for (int i = 0; i < m_DestinationWayPointComboBoxHost.Count; i++)
                {
                    if ((m_DestinationWayPointComboBoxHost.Items[i] as NameUIDPair).UID == destUID)
                    {
                        m_DestinationWayPointComboBoxHost.SelectedIndex = i;
                        break;
                    }
                }

                // Origin and arrival circle are loaded only for RMB devices, which matches
                // PopulateWayPointCombos filling the origin combo only in that case.
                if(IsRMBDevice())
                {
                    BaseUID originUID = guidanceDevice.OriginWayPointUID;
                    for (int i = 0; i < m_OriginWayPointComboBoxHost.Count; i++)
                    {
                        if ((m_OriginWayPointComboBoxHost.Items[i] as NameUIDPair).UID == originUID)
                        {
                            m_OriginWayPointComboBoxHost.SelectedIndex = i;
                            break;
                        }
                    }
                    m_ArrivalCircleRangeBox.Range = guidanceDevice.ArrivalCircle;
                }
            }
        }

        /// <summary>
        /// Populates the way point combos.
        /// </summary>
        private void PopulateWayPointCombos()
        {
            // The list is built once, and each combo is given its own ToArray copy.
            var comboItems = GetWayPointComboItems();

            // Both combos are cleared, even for non-RMB devices, so the hidden origin combo holds
            // no items in that case.
            m_OriginWayPointComboBoxHost.Clear();
            m_DestinationWayPointComboBoxHost.Clear();

            m_DestinationWayPointComboBoxHost.AddRange(comboItems.ToArray());

            if(IsRMBDevice())
            {
                m_OriginWayPointComboBoxHost.AddRange(comboItems.ToArray());
            }
        }

        /// <summary>
        /// Gets the name uid pairs for the waypoint combo boxes.
        /// </summary>
        /// <returns>A list of waypoint NameUIDPairs.</returns>
        private List<NameUIDPair> GetWayPointComboItems()
        {
            List<NameUIDPair> waypointNameUIDPairs = new List<NameUIDPair>();

            // Items keep the order in which the manager returns the waypoint frames, and each
            // remaining frame is named through GetName.
            var waypoints = m_ReferenceFrameManager.GetReferenceFramesByType(typeof(WayPointReferenceFrameUID));
            foreach (ReferenceFrameUID waypointUID in waypoints)
            {
                // The WayPointOriginUID is Operation Specific and isn't applicable to other devices and operations.
                if (!(waypointUID is DPRefWayPointReferenceFrameUID))
                {
                    IReferenceFrame waypoint = m_ReferenceFrameManager.GetReferenceFrame(waypointUID);
                    waypointNameUIDPairs.Add(new NameUIDPair(waypoint.GetName(), waypointUID));
                }
            }
            return waypointNameUIDPairs;
        }

        /// <summary>
        /// Call to instruct the derived type to apply changes to that part of the UI, or
        /// to update the passed in object (which is then returned).
        /// </summary>
        /// <param name="bDontApplyToPhysicalDevice">apply to physical device or not</param>
        /// <returns>true if the save can be applied as is, otherwise false</returns>
        public override bool ApplyChangedUISettings(bool bDontApplyToPhysicalDevice)
        {
            // The device is looked up on each call; a device that is not an IGuidance skips every
            // write and the broadcast.
            IDevice guidanceDevice = PropertyContainer.LookupDevice();
            IReferenceFrame ssReferenceFrame = PropertyContainer.LookupReferenceFrame();

            IGuidance guidanceProps = guidanceDevice as IGuidance;
            if (guidanceProps != null)
            {
                //RMB specific
                if (guidanceProps.IsRMB())
                {
                    NameUIDPair origin_item = m_OriginWayPointComboBoxHost.SelectedItem as NameUIDPair;
                    // A null selection leaves the device's origin as it is, and an unchanged UID
                    // is not reassigned.
                    if (origin_item != null && guidanceProps.OriginWayPointUID != origin_item.UID)
                    {
                        guidanceProps.OriginWayPointUID = origin_item.UID;
                    }
                    // The arrival circle is written on every apply, whether or not the user
                    // changed it.
                    guidanceProps.ArrivalCircle = m_ArrivalCircleRangeBox.Range;
                }
                else//DPR specific
                {
                    // For non-RMB devices every apply clears the origin and sets the arrival
                    // circle to zero, whatever those values were before.
                    guidanceProps.OriginWayPointUID = null;
                    guidanceProps.ArrivalCircle = 0.0;
                }

                // The destination follows the same rule as the origin: it is written only when an
                // item is selected and its UID differs from the device's.
                NameUIDPair destination_item = m_DestinationWayPointComboBoxHost.SelectedItem as NameUIDPair;
                if (destination_item != null && guidanceProps.DestinationWayPointUID != destination_item.UID)
                {
                    guidanceProps.DestinationWayPointUID = destination_item.UID;
                }

                // The broadcast is sent on every apply, even when nothing changed. It carries the
                // whole GetProperties set under the device's UID.
                guidanceDevice.BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(guidanceDevice.UID,
                                                                    guidanceProps.GetProperties()));

            }

            // Always reports success, including when the device is not an IGuidance and nothing
            // was written.
            return true;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only when it is non-null and the call comes from Dispose
            // rather than a finalizer; the base class still disposes the child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.elementHost3 = new System.Windows.Forms.Integration.ElementHost();
            this.m_OriginWayPointComboBoxHost = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.OriginWaypointLabel = new Ixmebex.UIControls.StandardLabel();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.m_DestinationWayPointComboBoxHost = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.DestinationWaypointLabel = new Ixmebex.UIControls.StandardLabel();
            this.standardGroupBox1 = new Ixmebex.UIControls.StandardGroupBox();
            this.ArrivalCircleLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_ArrivalCircleRangeBox = new Ixmebex.UIControls.RangeBox();
            this.standardGroupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // elementHost3
            // 
            this.elementHost3.Location = new System.Drawing.Point(92, 75);
            this.elementHost3.Name = "elementHost3";
            this.elementHost3.Size = new System.Drawing.Size(202, 26);
            this.elementHost3.TabIndex = 55;
            this.elementHost3.Text = "elementHost1";
            this.elementHost3.Child = this.m_OriginWayPointComboBoxHost;
            // 
            // OriginWaypointLabel
            // 
            this.OriginWaypointLabel.AutoSize = true;
            this.OriginWaypointLabel.BackColor = System.Drawing.Color.Black;
            this.OriginWaypointLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.OriginWaypointLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.OriginWaypointLabel.Location = new System.Drawing.Point(47, 80);
            this.OriginWaypointLabel.Name = "OriginWaypointLabel";
            this.OriginWaypointLabel.Size = new System.Drawing.Size(40, 15);
            this.OriginWaypointLabel.TabIndex = 54;
            this.OriginWaypointLabel.Text = "Origin";
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(92, 30);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(202, 26);
            this.elementHost1.TabIndex = 57;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.m_DestinationWayPointComboBoxHost;

            // 
            // DestinationWaypointLabel
            // 
            this.DestinationWaypointLabel.AutoSize = true;
            this.DestinationWaypointLabel.BackColor = System.Drawing.Color.Black;
            this.DestinationWaypointLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.DestinationWaypointLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.DestinationWaypointLabel.Location = new System.Drawing.Point(18, 36);
            this.DestinationWaypointLabel.Name = "DestinationWaypointLabel";
            this.DestinationWaypointLabel.Size = new System.Drawing.Size(69, 15);
            this.DestinationWaypointLabel.TabIndex = 56;
            this.DestinationWaypointLabel.Text = "Destination";
            // 
            // standardGroupBox1
            // 
            this.standardGroupBox1.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox1.Controls.Add(this.ArrivalCircleLabel);
            this.standardGroupBox1.Controls.Add(this.m_ArrivalCircleRangeBox);
            this.standardGroupBox1.Controls.Add(this.elementHost1);
            this.standardGroupBox1.Controls.Add(this.OriginWaypointLabel);
            this.standardGroupBox1.Controls.Add(this.DestinationWaypointLabel);
            this.standardGroupBox1.Controls.Add(this.elementHost3);
            this.standardGroupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox1.Location = new System.Drawing.Point(3, 3);
            this.standardGroupBox1.Name = "standardGroupBox1";
            this.standardGroupBox1.Size = new System.Drawing.Size(317, 165);
            this.standardGroupBox1.TabIndex = 58;
            this.standardGroupBox1.TabStop = false;
            this.standardGroupBox1.Text = "Settings";
            // 
            // ArrivalCircleLabel
            // 
            this.ArrivalCircleLabel.AutoSize = true;
            this.ArrivalCircleLabel.BackColor = System.Drawing.Color.Black;
            this.ArrivalCircleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.ArrivalCircleLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.ArrivalCircleLabel.Location = new System.Drawing.Point(121, 122);
            this.ArrivalCircleLabel.Name = "ArrivalCircleLabel";
            this.ArrivalCircleLabel.Size = new System.Drawing.Size(74, 15);
            this.ArrivalCircleLabel.TabIndex = 60;
            this.ArrivalCircleLabel.Text = "Arrival Circle";
            // 
            // m_ArrivalCircleRangeBox
            // 
            this.m_ArrivalCircleRangeBox.AutoSize = true;
            this.m_ArrivalCircleRangeBox.BackColor = System.Drawing.Color.Black;
            this.m_ArrivalCircleRangeBox.DecimalPlaces = ((uint)(1u));
            this.m_ArrivalCircleRangeBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_ArrivalCircleRangeBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_ArrivalCircleRangeBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_ArrivalCircleRangeBox.HighlightOnUserModify = true;
            this.m_ArrivalCircleRangeBox.Location = new System.Drawing.Point(137, 117);
            this.m_ArrivalCircleRangeBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_ArrivalCircleRangeBox.Name = "m_ArrivalCircleRangeBox";
            this.m_ArrivalCircleRangeBox.Range = 0D;
            this.m_ArrivalCircleRangeBox.RangeLabel = "";
            this.m_ArrivalCircleRangeBox.ReadOnly = false;
            this.m_ArrivalCircleRangeBox.Size = new System.Drawing.Size(157, 26);
            this.m_ArrivalCircleRangeBox.TabIndex = 59;
            this.m_ArrivalCircleRangeBox.UserModified = false;
            this.m_ArrivalCircleRangeBox.Valid = true;
            // 
            // GuidancePropertyConfiguration
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.standardGroupBox1);
            this.Name = "GuidancePropertyConfiguration";
            this.standardGroupBox1.ResumeLayout(false);
            this.standardGroupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
