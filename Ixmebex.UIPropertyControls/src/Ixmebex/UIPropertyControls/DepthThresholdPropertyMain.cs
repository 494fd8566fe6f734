/*
 * Binds a reference frame's depth-threshold alarm settings to a panel of controls, in both
 * directions. UpdateUIAfterReferenceFrameChanged reads the frame's name and alarm values into the
 * controls when the change event's field mask says they changed, and it rebuilds the
 * monitored-object and transition lists each time. ApplyChangedUISettings writes the controls back
 * to the same frame and logs each alarm value under one event group. The two share
 * m_bPreventUpdateDuringApply, which makes refreshes that arrive during an apply return early, so
 * they cannot overwrite controls whose values are still being written.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.Tracking;
using Ixmebex.UIControls;
using Ixmebex.UID;

namespace Ixmebex.UIPropertyControls
{
    /// <summary>
    /// Property page for the single reference frame found through PropertyContainer, with WPF combo
    /// boxes placed in the WinForms layout through ElementHost controls.
    /// </summary>
    public class DepthThresholdPropertyMain : PropertyBase
    {
        #region Instance fields
        /// <summary>
        /// True only while ApplyChangedUISettings runs; it is set before that method's try and
        /// cleared in finally, so an exception cannot leave refreshes blocked.
        /// </summary>
        bool m_bPreventUpdateDuringApply;
        #endregion

        #region Construction, destruction
        public DepthThresholdPropertyMain() : base()
        {
            // Must run first, because the following lines touch controls that InitializeComponent
            // creates.
            InitializeComponent();
            SettingDayTimeColorsChanged();
            m_Name.AllowFilePathCharacters = false;
        }
        #endregion

        #region Instance methods
        /// <summary>
        /// Called when component reference frame has changed.
        /// </summary>
        public override void UpdateUIAfterReferenceFrameChanged(ReferenceFrameChangedEventArgs args)
        {
            // Skip refreshes raised while an apply is writing to the frame, or the half-applied
            // control values would be replaced.
            if (m_bPreventUpdateDuringApply == true)
            {
                return;
            }

            IReferenceFrame referenceFrame = base.PropertyContainer.LookupReferenceFrame();

            if (referenceFrame == null || args == null)
            {
                return;
            }

            #region Update name field
            // The lowest bit of the modified-field mask marks a name change, and only then is the
            // name box reloaded.
            if ((((ulong)args.ModifiedField) & 1UL) != 0)
            {
                UpdateName(this.m_Name, referenceFrame);
            }
            #endregion

            // When this bit is set, every alarm control is reloaded together, whichever alarm
            // value changed.
            if ((((ulong)args.ModifiedField) & 549755813888UL) != 0)
            {
                try
                {
                    m_DepthThresholdEnabledCheckBox.Checked = referenceFrame.GetDepthThresholdAlarmEnabled();
                    m_DepthThresholdDepthBox.Depth = referenceFrame.GetDepthThreshold();
                    m_HysteresisRangeBox.Range = referenceFrame.GetDepthThresholdHysteresis();

                    // Candidates are uncloaked vehicles, beacons and vehicle reference points.
                    List<ReferenceFrameUID> allEligibleReferenceFrames = m_ReferenceFrameManager.GetAllUncloakedReferenceFrames();
                    List<ReferenceFrameUID> listAllEligibleReferenceFrames = allEligibleReferenceFrames.FindAll(delegate(ReferenceFrameUID u)
                    {
                        return ((u is VehicleReferenceFrameUID) ||
                                (u is BeaconDeviceUID) ||
                                (u is VehicleReferencePointReferenceFrameUID));
                    });

                    List<NameUIDPair> listNameUIDPairs = new List<NameUIDPair>();
                    foreach (ReferenceFrameUID uid in listAllEligibleReferenceFrames)
                    {
                        var nameUIDPair = m_ReferenceFrameManager.GetReferenceFrame(uid);

                        // Keep top-level frames, and keep reference points even when they have a
                        // parent; for example, a beacon with a parent is dropped while a parented
                        // vehicle reference point stays.
                        if (nameUIDPair.GetParentUID() == null)
                        {
                            listNameUIDPairs.Add(new NameUIDPair(nameUIDPair.GetName(), nameUIDPair.GetUID()));
                        }
                        else if (nameUIDPair.GetUID() is VehicleReferencePointReferenceFrameUID)
                        {
                            listNameUIDPairs.Add(new NameUIDPair(nameUIDPair.GetName(), nameUIDPair.GetUID()));
                        }
                    }
                    listNameUIDPairs.Sort(new NameUIDPairSorter());

                    // The list is cleared and refilled on every refresh, so the previous selection
                    // is lost and must be restored below.
                    m_MonitoredObjectComboBoxHost.Clear();
                    m_MonitoredObjectComboBoxHost.AddRange(listNameUIDPairs.Cast<object>().ToArray());

                    if (referenceFrame.GetDepthThresholdMonitoredObjectUID() != null)
                    {
                        var monitoredObject = m_ReferenceFrameManager.GetReferenceFrame(referenceFrame.GetDepthThresholdMonitoredObjectUID());          
                        if (monitoredObject != null)
                        {
                            for(var x =0;x < m_MonitoredObjectComboBoxHost.Count;x++)
                            {
                                // The selection is matched by UID, so items sharing a display
                                // name are told apart.
                                if(Equals((m_MonitoredObjectComboBoxHost.Items[x] as NameUIDPair).UID, monitoredObject.GetUID()))
                                {
                                    m_MonitoredObjectComboBoxHost.SelectedIndex = x;
                                    break;
                                }
                            }
                        }
                    }

                    // When nothing matched and the unfiltered eligible set holds exactly one
                    // frame, the first combo entry is selected.
                    if (m_MonitoredObjectComboBoxHost.SelectedIndex < 0 &&
                        listAllEligibleReferenceFrames.Count == 1)
                    {
                        m_MonitoredObjectComboBoxHost.SelectedIndex = 0;
                    }

                    m_RisesFallsComboBoxHost.Clear();
                    // Items are the enum's Description texts, and the current value is selected by
                    // its description. ApplyChangedUISettings converts the chosen text back the
                    // same way, so each description must map to one value.
                    List<string> options = new List<string>(EnumSupport.GetDescriptionAttributesFromEnumType(typeof(DepthThresholdTransition)));
                    m_RisesFallsComboBoxHost.AddRange(options.ToArray());
                    m_RisesFallsComboBoxHost.SelectedItem = EnumSupport.GetDescriptionAttributeFromEnumValue(referenceFrame.GetDepthThresholdTransition());
                }
                catch (Exception ex)
                {
                    // Any failure while loading is logged, and the controls keep whatever was set
                    // before the failure.
                    WindowsEvent.Log(ex);
                }
            }
        }
        #endregion

        #region Override methods

        /// <summary>
        /// Called when the property is changed.
        /// Return false if settings could not be applied.
        /// </summary>
        public override bool ApplyChangedUISettings(bool bDontApplyToPhysicalDevice)
        {
            m_bPreventUpdateDuringApply = true;
            try
            {
                IReferenceFrame referenceFrame = base.PropertyContainer.LookupReferenceFrame();

                if (referenceFrame == null)
                {
                    return false;
                }

                // Built before the rename below, so a renamed frame's changes are logged under its
                // old name.
                string eventGroup = "Change DepthThreshold " + referenceFrame.GetName();

                #region Apply Name Field
                // The name is written only when the user edited it, so an untouched box never
                // overwrites a name changed elsewhere.
                if (m_Name.UserModified)
                {
                    referenceFrame.SetName(m_Name.Text);
                }
                #endregion

                var selectedItem = m_MonitoredObjectComboBoxHost.SelectedItem as NameUIDPair;
                // Alarm values are written only when a monitored object is selected; otherwise
                // only the name change applies.
                if (selectedItem != null)
                {
                    referenceFrame.SetDepthThresholdAlarmEnabled(m_DepthThresholdEnabledCheckBox.Checked);
                    m_UserTransactionLog.LogUserTransaction(eventGroup, "Enabled", m_DepthThresholdEnabledCheckBox.Checked.ToString());

                    referenceFrame.SetDepthThreshold(m_DepthThresholdDepthBox.Depth);
                    m_UserTransactionLog.LogUserTransaction(eventGroup, "Radius", m_DepthThresholdDepthBox.Depth.ToString());

                    referenceFrame.SetDepthThresholdHysteresis(m_HysteresisRangeBox.Range);
                    m_UserTransactionLog.LogUserTransaction(eventGroup, "Hysteresis", m_HysteresisRangeBox.Range.ToString());

                    referenceFrame.SetDepthThresholdTransition((DepthThresholdTransition)EnumSupport.GetEnumFromDescriptionAttribute(typeof(DepthThresholdTransition),m_RisesFallsComboBoxHost.SelectedItem.ToString()));
                    m_UserTransactionLog.LogUserTransaction(eventGroup, "Transition", m_RisesFallsComboBoxHost.SelectedItem.ToString());

                    List<ReferenceFrameUID> allEligibleReferenceFrames = m_ReferenceFrameManager.GetAllUncloakedReferenceFrames();
                    List<ReferenceFrameUID> listAllEligibleReferenceFrames = allEligibleReferenceFrames.FindAll(delegate(ReferenceFrameUID u)
                    {
                        return ((u is VehicleReferenceFrameUID) ||
                                (u is BeaconDeviceUID));
                    });

                    ReferenceFrameUID uid = selectedItem.UID as ReferenceFrameUID;
                    // The UID is stored even when the cast yields null, but the log entry is
                    // written only if the frame lookup finds a name.
                    referenceFrame.SetDepthThresholdMonitoredObjectUID(uid);

                    if (uid != null)
                    {
                        var referenceFrameObject = m_ReferenceFrameManager.GetReferenceFrame(uid);
                        if (referenceFrameObject != null)
                        {
                            m_UserTransactionLog.LogUserTransaction(eventGroup, "Monitored Object", referenceFrameObject.GetName());
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
                // Returns false after logging; the finally block still clears the guard.
                return false;
            }

            finally
            {
                m_bPreventUpdateDuringApply = false;
            }
            return true;
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are disposed only on explicit disposal, not when called from a
            // finalizer.
            if( disposing )
            {
                if(components != null)
                    components.Dispose();
            }
            // The base class's cleanup runs on both paths.
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.standardGroupBox2 = new Ixmebex.UIControls.StandardGroupBox();
            this.elementHost3 = new System.Windows.Forms.Integration.ElementHost();
            this.m_MonitoredObjectComboBoxHost = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.standardLabel3 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel4 = new Ixmebex.UIControls.StandardLabel();
            this.m_HysteresisRangeBox = new Ixmebex.UIControls.RangeBox();
            this.m_DepthThresholdDepthBox = new Ixmebex.UIControls.DepthBox();
            this.m_DepthThresholdEnabledCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.standardLabel2 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel5 = new Ixmebex.UIControls.StandardLabel();
            this.m_GeneralGroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.standardLabel1 = new Ixmebex.UIControls.StandardLabel();
            this.m_Name = new Ixmebex.UIControls.StandardTextBox();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.m_RisesFallsComboBoxHost = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.standardGroupBox2.SuspendLayout();
            this.m_GeneralGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // standardGroupBox2
            // 
            this.standardGroupBox2.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox2.Controls.Add(this.elementHost1);
            this.standardGroupBox2.Controls.Add(this.elementHost3);
            this.standardGroupBox2.Controls.Add(this.standardLabel3);
            this.standardGroupBox2.Controls.Add(this.standardLabel4);
            this.standardGroupBox2.Controls.Add(this.m_HysteresisRangeBox);
            this.standardGroupBox2.Controls.Add(this.m_DepthThresholdDepthBox);
            this.standardGroupBox2.Controls.Add(this.m_DepthThresholdEnabledCheckBox);
            this.standardGroupBox2.Controls.Add(this.standardLabel2);
            this.standardGroupBox2.Controls.Add(this.standardLabel5);
            this.standardGroupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox2.Location = new System.Drawing.Point(3, 75);
            this.standardGroupBox2.Name = "standardGroupBox2";
            this.standardGroupBox2.Size = new System.Drawing.Size(424, 160);
            this.standardGroupBox2.TabIndex = 4;
            this.standardGroupBox2.TabStop = false;
            this.standardGroupBox2.Text = "Alarm Condition";
            // 
            // elementHost3
            // 
            this.elementHost3.Location = new System.Drawing.Point(116, 104);
            this.elementHost3.Name = "elementHost3";
            this.elementHost3.Size = new System.Drawing.Size(109, 26);
            this.elementHost3.TabIndex = 52;
            this.elementHost3.Text = "elementHost1";
            this.elementHost3.Child = this.m_MonitoredObjectComboBoxHost;
            // 
            // standardLabel3
            // 
            this.standardLabel3.AutoSize = true;
            this.standardLabel3.BackColor = System.Drawing.Color.Black;
            this.standardLabel3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel3.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel3.Location = new System.Drawing.Point(6, 69);
            this.standardLabel3.Name = "standardLabel3";
            this.standardLabel3.Size = new System.Drawing.Size(98, 15);
            this.standardLabel3.TabIndex = 1;
            this.standardLabel3.Text = "Depth Threshold";
            // 
            // standardLabel4
            // 
            this.standardLabel4.AutoSize = true;
            this.standardLabel4.BackColor = System.Drawing.Color.Black;
            this.standardLabel4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel4.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel4.Location = new System.Drawing.Point(261, 69);
            this.standardLabel4.Name = "standardLabel4";
            this.standardLabel4.Size = new System.Drawing.Size(63, 15);
            this.standardLabel4.TabIndex = 1;
            this.standardLabel4.Text = "Hysteresis";
            // 
            // m_HysteresisRangeBox
            // 
            this.m_HysteresisRangeBox.AutoSize = true;
            this.m_HysteresisRangeBox.BackColor = System.Drawing.Color.Black;
            this.m_HysteresisRangeBox.DecimalPlaces = ((uint)(1u));
            this.m_HysteresisRangeBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_HysteresisRangeBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_HysteresisRangeBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_HysteresisRangeBox.HighlightOnUserModify = true;
            this.m_HysteresisRangeBox.Location = new System.Drawing.Point(270, 63);
            this.m_HysteresisRangeBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_HysteresisRangeBox.Name = "m_HysteresisRangeBox";
            this.m_HysteresisRangeBox.Range = 1;
            this.m_HysteresisRangeBox.RangeLabel = "";
            this.m_HysteresisRangeBox.ReadOnly = false;
            this.m_HysteresisRangeBox.Size = new System.Drawing.Size(146, 26);
            this.m_HysteresisRangeBox.TabIndex = 2;
            this.m_HysteresisRangeBox.UserModified = false;
            this.m_HysteresisRangeBox.Valid = true;
            // 
            // m_DepthThresholdDepthBox
            // 
            this.m_DepthThresholdDepthBox.AutoSize = true;
            this.m_DepthThresholdDepthBox.BackColor = System.Drawing.Color.Black;
            this.m_DepthThresholdDepthBox.DecimalPlaces = 1u;
            this.m_DepthThresholdDepthBox.Depth = double.NaN;
            this.m_DepthThresholdDepthBox.DepthLabel = "";
            this.m_DepthThresholdDepthBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_DepthThresholdDepthBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_DepthThresholdDepthBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_DepthThresholdDepthBox.HighlightOnUserModify = true;
            this.m_DepthThresholdDepthBox.Location = new System.Drawing.Point(57, 63);
            this.m_DepthThresholdDepthBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_DepthThresholdDepthBox.Name = "m_DepthThresholdDepthBox";
            this.m_DepthThresholdDepthBox.ReadOnly = false;
            this.m_DepthThresholdDepthBox.Size = new System.Drawing.Size(196, 26);
            this.m_DepthThresholdDepthBox.TabIndex = 5;
            this.m_DepthThresholdDepthBox.UserModified = false;
            this.m_DepthThresholdDepthBox.Valid = false;
            // 
            // m_DepthThresholdEnabledCheckBox
            // 
            this.m_DepthThresholdEnabledCheckBox.AutoSize = true;
            this.m_DepthThresholdEnabledCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_DepthThresholdEnabledCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_DepthThresholdEnabledCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_DepthThresholdEnabledCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_DepthThresholdEnabledCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_DepthThresholdEnabledCheckBox.HighlightOnUserModify = true;
            this.m_DepthThresholdEnabledCheckBox.Location = new System.Drawing.Point(10, 28);
            this.m_DepthThresholdEnabledCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_DepthThresholdEnabledCheckBox.Name = "m_DepthThresholdEnabledCheckBox";
            this.m_DepthThresholdEnabledCheckBox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.m_DepthThresholdEnabledCheckBox.Size = new System.Drawing.Size(64, 20);
            this.m_DepthThresholdEnabledCheckBox.TabIndex = 0;
            this.m_DepthThresholdEnabledCheckBox.Text = "Enable";
            this.m_DepthThresholdEnabledCheckBox.UserModified = false;
            this.m_DepthThresholdEnabledCheckBox.UseVisualStyleBackColor = true;
            // 
            // standardLabel2
            // 
            this.standardLabel2.AutoSize = true;
            this.standardLabel2.BackColor = System.Drawing.Color.Black;
            this.standardLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel2.Location = new System.Drawing.Point(341, 107);
            this.standardLabel2.Name = "standardLabel2";
            this.standardLabel2.Size = new System.Drawing.Size(78, 15);
            this.standardLabel2.TabIndex = 1;
            this.standardLabel2.Text = "the threshold";
            // 
            // standardLabel5
            // 
            this.standardLabel5.AutoSize = true;
            this.standardLabel5.BackColor = System.Drawing.Color.Black;
            this.standardLabel5.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel5.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel5.Location = new System.Drawing.Point(6, 107);
            this.standardLabel5.Name = "standardLabel5";
            this.standardLabel5.Size = new System.Drawing.Size(107, 15);
            this.standardLabel5.TabIndex = 1;
            this.standardLabel5.Text = "Raise alarm when";
            // 
            // m_GeneralGroupBox
            // 
            this.m_GeneralGroupBox.BackColor = System.Drawing.Color.Black;
            this.m_GeneralGroupBox.Controls.Add(this.standardLabel1);
            this.m_GeneralGroupBox.Controls.Add(this.m_Name);
            this.m_GeneralGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_GeneralGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_GeneralGroupBox.Location = new System.Drawing.Point(3, 3);
            this.m_GeneralGroupBox.Name = "m_GeneralGroupBox";
            this.m_GeneralGroupBox.Size = new System.Drawing.Size(218, 66);
            this.m_GeneralGroupBox.TabIndex = 7;
            this.m_GeneralGroupBox.TabStop = false;
            this.m_GeneralGroupBox.Text = "General";
            // 
            // standardLabel1
            // 
            this.standardLabel1.AutoSize = true;
            this.standardLabel1.BackColor = System.Drawing.Color.Black;
            this.standardLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel1.Location = new System.Drawing.Point(11, 28);
            this.standardLabel1.Name = "standardLabel1";
            this.standardLabel1.Size = new System.Drawing.Size(41, 15);
            this.standardLabel1.TabIndex = 3;
            this.standardLabel1.Text = "Name";
            // 
            // m_Name
            // 
            this.m_Name.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_Name.BackColor = System.Drawing.Color.Black;
            this.m_Name.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_Name.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_Name.ForeColor = System.Drawing.Color.LightBlue;
            this.m_Name.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_Name.HighlightForeColor = System.Drawing.Color.Black;
            this.m_Name.HighlightOnUserModify = true;
            this.m_Name.Location = new System.Drawing.Point(60, 22);
            this.m_Name.Margin = new System.Windows.Forms.Padding(5);
            this.m_Name.MaxLength = 16;
            this.m_Name.Multiline = true;
            this.m_Name.MultilineSupportsEnter = false;
            this.m_Name.Name = "m_Name";
            this.m_Name.Size = new System.Drawing.Size(150, 28);
            this.m_Name.TabIndex = 0;
            this.m_Name.UserModified = false;
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(231, 104);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(109, 26);
            this.elementHost1.TabIndex = 52;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.m_RisesFallsComboBoxHost;
            // 
            // DepthThresholdPropertyMain
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.m_GeneralGroupBox);
            this.Controls.Add(this.standardGroupBox2);
            this.Name = "DepthThresholdPropertyMain";
            this.standardGroupBox2.ResumeLayout(false);
            this.standardGroupBox2.PerformLayout();
            this.m_GeneralGroupBox.ResumeLayout(false);
            this.m_GeneralGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }

        private IContainer components;
        private StandardGroupBox standardGroupBox2;
        private StandardCheckBox m_DepthThresholdEnabledCheckBox;
        private StandardLabel standardLabel2;
        private StandardLabel standardLabel4;
        /// <summary>
        /// Defaults to 1 with one decimal place until the first refresh loads the frame's
        /// hysteresis.
        /// </summary>
        private RangeBox m_HysteresisRangeBox;
        private StandardLabel standardLabel3;
        protected StandardGroupBox m_GeneralGroupBox;
        protected StandardLabel standardLabel1;
        /// <summary>
        /// Limited to 16 characters, and the constructor also disallows file-path characters.
        /// </summary>
        protected StandardTextBox m_Name;
        /// <summary>
        /// Starts as NaN and marked invalid until a refresh loads the frame's threshold.
        /// </summary>
        private DepthBox m_DepthThresholdDepthBox;
        private StandardLabel standardLabel5;
        private System.Windows.Forms.Integration.ElementHost elementHost3;
        /// <summary>
        /// Placed in elementHost3; its items are NameUIDPair objects, which ApplyChangedUISettings
        /// casts back to read the UID.
        /// </summary>
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_MonitoredObjectComboBoxHost;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        /// <summary>
        /// Placed in elementHost1; its items are transition description strings.
        /// </summary>
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_RisesFallsComboBoxHost;
        #endregion
    }
}
