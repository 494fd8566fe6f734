/*
 * Shows a vehicle reference frame's tracked grid position and depth, and lets the operator change
 * its tracking state and update period. The host calls the UpdateUIAfter… methods when the
 * scheduler configuration, the reference frame, its parent, the positioning tree or the position
 * changes. Each of these refills the controls from the frame found through PropertyContainer.
 * ApplyChangedUISettings then writes back only the controls the user modified, logging each
 * change. Scheduler updates show or hide the acoustic time sync notice.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.Observations;
using Ixmebex.Scheduler;
using Ixmebex.Tracking;
using Ixmebex.UI.Helpers;
using Ixmebex.UID;
using Ixmebex.UIControls;
using Ixmebex.Filters;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.BeaconInterface;
using System.Windows.Forms.Integration;

#nullable disable
namespace Ixmebex.UIPropertyControls
{
  /// <summary>
  /// Property control showing the tracked position and tracking parameters of a vehicle
  /// </summary>
  public class VehiclePropertyTracking : PropertyBase
  {
    private System.ComponentModel.IContainer components = null;
    private NumericBox m_UpdateRateNumericEdit;
    private StandardLabel m_UpdateRateLabel1;
    private StandardGroupBox m_CurrentPositionGroupBox;
    private DepthBox m_CurrentDepthBox;
    private GridPositionBox m_CurrentGridPositionBox;
    private StandardLabel m_TrackingStateLabel;
    private StandardCheckBox m_PositionIsEditableCheckBox;
    private StandardGroupBox standardGroupBox2;
    private StandardLabel m_WorldCoordinateHintLabel;
    private StandardLabel m_UpdateRateLabel2;
    private StandardLabel m_TimeSyncActiveLabel;
    private ElementHost elementHost6;
    /// <summary>
    /// WPF combo box, shown inside the Windows Forms layout through elementHost6.
    /// </summary>
    private Ixmebex.UI.Controls.Simple.ProteusCombo m_TrackingStateCombo;

    public VehiclePropertyTracking()
    {
      this.InitializeComponent();
      // The notice stays hidden until a scheduler update reports time synchronisation.
      this.m_TimeSyncActiveLabel.Visible = false;
      this.m_PositionIsEditableCheckBox.Click += new EventHandler(this.m_PositionIsEditableCheckBox_Click);
      // The Edit check box is hidden, so the position boxes keep the read-only state set in
      // InitializeComponent unless other code shows it.
      this.m_PositionIsEditableCheckBox.Visible = false;
      this.SettingDayTimeColorsChanged();
    }

    public override void UpdateUIAfterSchedulerConfigChanged(SchedulerConfigChangedEventArgs args)
    {
      // Reacts only when the SourceGps1SpeedOfSound bit is set in ModifiedField; other scheduler
      // changes leave this page untouched.
      if ((args.ModifiedField & SchedulerConfigPropertyField.SourceGps1SpeedOfSound) != (SchedulerConfigPropertyField) 0)
      {
        if (args.Data.IsTimeSynchronised)
        {
          // When time-synchronised, only the notice is shown; the update period box keeps its
          // current value and read-only state.
          this.m_TimeSyncActiveLabel.Visible = true;
        }
        else
        {
          this.m_UpdateRateNumericEdit.ReadOnly = false;
          this.m_TimeSyncActiveLabel.Visible = false;
          IReferenceFrame schedulerFrame = this.PropertyContainer.LookupReferenceFrame();
          if (schedulerFrame == null)
            return;
          double updateRateSeconds = schedulerFrame.GetUpdateRateSeconds();
          // NaN, or a magnitude below 5E-323 (in practice zero), is shown as 0, and values above
          // 30 are capped. For example, 45 shows as 30, 12.5 shows as 12.5 and NaN shows as 0.
          if (double.IsNaN(updateRateSeconds) || Math.Abs(updateRateSeconds) < 5E-323)
            this.m_UpdateRateNumericEdit.SetValue(0.0);
          else if (updateRateSeconds > 30.0)
            this.m_UpdateRateNumericEdit.SetValue(30.0);
          else
            this.m_UpdateRateNumericEdit.SetValue(updateRateSeconds);
        }
        // Colours are reapplied before the orange is set, so the orange is the last colour applied
        // to the notice.
        this.SettingDayTimeColorsChanged();
        if (args.Data.IsTimeSynchronised)
          this.m_TimeSyncActiveLabel.ForeColor = Color.DarkOrange;
      }
    }

    public override void UpdateUIAfterDevicePropertyChanged(DevicePropertyUpdateEventArgs args)
    {
      try
      {
        if (!(this.PropertyContainer.LookupDevice() is IBeacon))
          return;
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex.ToString());
      }
    }

    public override void UpdateUIAfterReferenceFrameChanged(ReferenceFrameChangedEventArgs args)
    {
      IReferenceFrame referenceFrame = this.PropertyContainer.LookupReferenceFrame();
      if (referenceFrame == null || args == null)
        return;
      if ((args.ModifiedField & ReferenceFramePropertyField.TrackingState) != ReferenceFramePropertyField.None)
      {
        this.m_TrackingStateCombo.Clear();
        // Fills the combo with the description text of every State value, rebuilding it from
        // scratch each time.
        List<string> strList = new List<string>(EnumSupport.GetDescriptionAttributesFromEnumType(typeof (State)));
        // Drops the first description, so the first State value is never offered.
        strList.RemoveAt(0);
        this.m_TrackingStateCombo.AddRange<string>(strList.ToArray());
        // Selects the current state by its description text, which must match one of the combo
        // entries.
        this.m_TrackingStateCombo.SelectedItem = EnumSupport.GetDescriptionAttributeFromEnumValue(referenceFrame.GetState());
      }
      if ((args.ModifiedField & ReferenceFramePropertyField.UpdateRateSeconds) == ReferenceFramePropertyField.None)
        return;
      this.m_UpdateRateNumericEdit.Enabled = true;
      double updateRateSeconds = referenceFrame.GetUpdateRateSeconds();
      // Same 0 / cap-at-30 rule as the scheduler path above.
      if (double.IsNaN(updateRateSeconds) || Math.Abs(updateRateSeconds) < 5E-323)
        this.m_UpdateRateNumericEdit.SetValue(0.0);
      else if (updateRateSeconds > 30.0)
        this.m_UpdateRateNumericEdit.SetValue(30.0);
      else
        this.m_UpdateRateNumericEdit.SetValue(updateRateSeconds);
    }

    public override void UpdateUIAfterReferenceFrameParentChanged(
      ReferenceFrameParentChangedEventArgs args)
    {
      this.UpdateParentReferenceFrameCombo();
      // Replays a reference frame change with All fields set, so both the state combo and the
      // update period are refreshed for the new parent.
      this.UpdateUIAfterReferenceFrameChanged(new ReferenceFrameChangedEventArgs(args.ChildUID, ReferenceFramePropertyField.All));
    }

    public override void UpdateUIAfterPositioningTreeChanged()
    {
      this.UpdateParentReferenceFrameCombo();
    }

    public override void UpdateUIAfterReferenceFramePositionChanged(
      ReferenceFramePositionChangedEventArgs args)
    {
      if (args != null)
      {
        IGridPositionObs position = args.Position;
        // Ignores positions belonging to other frames. While Edit is checked, incoming positions
        // are also ignored so that values the user is typing are not overwritten.
        if (position != null && position.ParentUID == this.PropertyContainer.UID && !this.m_PositionIsEditableCheckBox.Checked)
        {
          this.m_CurrentGridPositionBox.ReadOnly = !args.Editable;
          this.m_CurrentGridPositionBox.EastingsValid = position.XValid;
          this.m_CurrentGridPositionBox.NorthingsValid = position.YValid;
          this.m_CurrentDepthBox.Valid = position.ZValid;
          this.m_CurrentGridPositionBox.Eastings = position.X;
          this.m_CurrentGridPositionBox.Northings = position.Y;
          // Z is negated for display; for example, Z = -12.3 shows as depth 12.3.
          this.m_CurrentDepthBox.Depth = -position.Z;
        }
      }
      else
      {
        // A null args clears the display to invalid zeros.
        this.m_CurrentGridPositionBox.EastingsValid = false;
        this.m_CurrentGridPositionBox.NorthingsValid = false;
        this.m_CurrentDepthBox.Valid = false;
        this.m_CurrentGridPositionBox.Eastings = 0.0;
        this.m_CurrentGridPositionBox.Northings = 0.0;
        this.m_CurrentDepthBox.Depth = 0.0;
      }
    }

    /// <summary>
    /// Only controls the user modified are written to the frame, each followed by a log entry
    /// titled "Change Vehicle &lt;name&gt;". Returns false when no reference frame is found.
    /// </summary>
    public override bool ApplyChangedUISettings(bool bDontApplyToPhysicalDevice)
    {
      IReferenceFrame referenceFrame = this.PropertyContainer.LookupReferenceFrame();
      if (referenceFrame == null)
        return false;
      string name = "Change Vehicle " + referenceFrame.GetName();
      if (this.m_TrackingStateCombo.UserModified)
      {
        // Maps the selected description back to its State value; a selection must exist, or
        // ToString fails on null.
        referenceFrame.SetState((State) EnumSupport.GetEnumFromDescriptionAttribute(typeof (State), this.m_TrackingStateCombo.SelectedItem.ToString()));
        this.m_UserTransactionLog.LogUserTransaction(name, "State", this.m_TrackingStateCombo.SelectedItem.ToString());
      }
      if (this.m_UpdateRateNumericEdit.UserModified)
      {
        referenceFrame.SetUpdateRateSeconds(this.m_UpdateRateNumericEdit.Value);
        // The logged value is the number in its default string form, for example "2.5".
        this.m_UserTransactionLog.LogUserTransaction(name, "Update Period", this.m_UpdateRateNumericEdit.Value.ToString());
      }
      return true;
    }

    protected void m_PositionIsEditableCheckBox_Click(object sender, EventArgs e)
    {
      // Checked makes both depth and grid position editable; unchecked makes them read-only again.
      if (this.m_PositionIsEditableCheckBox.Checked)
      {
        this.m_CurrentDepthBox.ReadOnly = false;
        this.m_CurrentGridPositionBox.ReadOnly = false;
      }
      else
      {
        this.m_CurrentDepthBox.ReadOnly = true;
        this.m_CurrentGridPositionBox.ReadOnly = true;
      }
      // Colours are refreshed because the read-only state changes how the boxes are drawn.
      this.SettingDayTimeColorsChanged();
    }

    private void UpdateParentReferenceFrameCombo()
    {
      IReferenceFrame rf = this.PropertyContainer.LookupReferenceFrame();
      if (rf == null)
        return;
      ReferenceFrameUID parentUid = rf.GetParentUID();
      if (parentUid != null && parentUid is VehicleReferenceFrameUID)
      {
        this.PropertyContainer.LookupParentReferenceFrame();
      }
      else
      {
        List<ReferenceFrameUID> referenceFrameUidList = this.m_ReferenceFrameManager.GetAvailableNonVehicleBeaconParents(this.PropertyContainer.UID);
        List<NameUIDPair> nameUidPairList = new List<NameUIDPair>();
        foreach (ReferenceFrameUID key in referenceFrameUidList)
        {
          if (key != null)
          {
            if (this.m_ReferenceFrameManager.GetReferenceFrame(key) is IReferenceFrame referenceFrame)
            {
              nameUidPairList.Add(new NameUIDPair(referenceFrame.GetName(), key));
            }
            else
            {
              nameUidPairList.Add(new NameUIDPair("«Array»", key));
            }
          }
          else
            nameUidPairList.Add(new NameUIDPair(ReferenceFrameData.UINameMobile, null));
        }
      }
    }

    protected override void Dispose(bool disposing)
    {
      // components is created null and only disposed if the designer assigned it.
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the layout. The update period, depth and grid boxes all start as NaN and invalid, and
    /// the depth and grid boxes start read-only, until the first update fills them.
    /// </summary>
    private void InitializeComponent()
    {
      this.m_UpdateRateNumericEdit = new NumericBox();
      this.m_UpdateRateLabel1 = new StandardLabel();
      this.m_CurrentPositionGroupBox = new StandardGroupBox();
      this.m_CurrentDepthBox = new DepthBox();
      this.m_CurrentGridPositionBox = new GridPositionBox();
      this.m_PositionIsEditableCheckBox = new StandardCheckBox();
      this.m_WorldCoordinateHintLabel = new StandardLabel();
      this.m_TrackingStateLabel = new StandardLabel();
      this.standardGroupBox2 = new StandardGroupBox();
      this.m_UpdateRateLabel2 = new StandardLabel();
      this.elementHost6 = new ElementHost();
      this.m_TrackingStateCombo = new Ixmebex.UI.Controls.Simple.ProteusCombo();
      this.m_TimeSyncActiveLabel = new StandardLabel();
      this.m_CurrentPositionGroupBox.SuspendLayout();
      this.standardGroupBox2.SuspendLayout();
      this.SuspendLayout();
      this.m_UpdateRateNumericEdit.AllowNegative = true;
      this.m_UpdateRateNumericEdit.BackColor = Color.Black;
      this.m_UpdateRateNumericEdit.BorderStyle = BorderStyle.FixedSingle;
      this.m_UpdateRateNumericEdit.DecimalPlaces = 1U;
      this.m_UpdateRateNumericEdit.FireUACChangeEventOnUpdate = false;
      this.m_UpdateRateNumericEdit.Font = new Font("Microsoft Sans Serif", 12f);
      this.m_UpdateRateNumericEdit.ForeColor = Color.LightBlue;
      this.m_UpdateRateNumericEdit.HighlightBackColor = Color.FromArgb(byte.MaxValue, 164, 0);
      this.m_UpdateRateNumericEdit.HighlightForeColor = Color.Black;
      this.m_UpdateRateNumericEdit.HighlightOnUserModify = true;
      this.m_UpdateRateNumericEdit.Increment = 1.0;
      this.m_UpdateRateNumericEdit.InvalidValue = "";
      this.m_UpdateRateNumericEdit.Location = new Point(93, 57);
      this.m_UpdateRateNumericEdit.Margin = new Padding(5);
      this.m_UpdateRateNumericEdit.MaxValue = 1E+18;
      this.m_UpdateRateNumericEdit.MinValue = -1E+18;
      this.m_UpdateRateNumericEdit.Name = "m_UpdateRateNumericEdit";
      this.m_UpdateRateNumericEdit.Size = new Size(66, 26);
      this.m_UpdateRateNumericEdit.TabIndex = 2;
      this.m_UpdateRateNumericEdit.TextAlign = HorizontalAlignment.Right;
      this.m_UpdateRateNumericEdit.UnitType = UnitType.TIME;
      this.m_UpdateRateNumericEdit.UnitValue = UnitValue.SECONDS;
      this.m_UpdateRateNumericEdit.UserModified = false;
      this.m_UpdateRateNumericEdit.Valid = false;
      this.m_UpdateRateNumericEdit.Value = double.NaN;
      this.m_UpdateRateNumericEdit.WordWrap = false;
      this.m_UpdateRateLabel1.AutoSize = true;
      this.m_UpdateRateLabel1.BackColor = Color.Black;
      this.m_UpdateRateLabel1.Font = new Font("Microsoft Sans Serif", 9f);
      this.m_UpdateRateLabel1.ForeColor = Color.SteelBlue;
      this.m_UpdateRateLabel1.Location = new Point(5, 63);
      this.m_UpdateRateLabel1.Name = "m_UpdateRateLabel1";
      this.m_UpdateRateLabel1.Size = new Size(86, 15);
      this.m_UpdateRateLabel1.TabIndex = 3;
      this.m_UpdateRateLabel1.Text = "Update Period";
      this.m_CurrentPositionGroupBox.BackColor = Color.Black;
      this.m_CurrentPositionGroupBox.Controls.Add(this.m_CurrentDepthBox);
      this.m_CurrentPositionGroupBox.Controls.Add(this.m_CurrentGridPositionBox);
      this.m_CurrentPositionGroupBox.Controls.Add(this.m_PositionIsEditableCheckBox);
      this.m_CurrentPositionGroupBox.Controls.Add(this.m_WorldCoordinateHintLabel);
      this.m_CurrentPositionGroupBox.Font = new Font("Microsoft Sans Serif", 9f);
      this.m_CurrentPositionGroupBox.ForeColor = Color.SteelBlue;
      this.m_CurrentPositionGroupBox.Location = new Point(3, 3);
      this.m_CurrentPositionGroupBox.Name = "m_CurrentPositionGroupBox";
      this.m_CurrentPositionGroupBox.Size = new Size(200, 192);
      this.m_CurrentPositionGroupBox.TabIndex = 2;
      this.m_CurrentPositionGroupBox.TabStop = false;
      this.m_CurrentPositionGroupBox.Text = "Tracked Position";
      this.m_CurrentDepthBox.AutoSize = true;
      this.m_CurrentDepthBox.BackColor = Color.Black;
      this.m_CurrentDepthBox.DecimalPlaces = 1U;
      this.m_CurrentDepthBox.Depth = double.NaN;
      this.m_CurrentDepthBox.DepthLabel = "Depth";
      this.m_CurrentDepthBox.Font = new Font("Microsoft Sans Serif", 12f, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
      this.m_CurrentDepthBox.HighlightBackColor = Color.FromArgb(byte.MaxValue, 164, 0);
      this.m_CurrentDepthBox.HighlightForeColor = Color.Black;
      this.m_CurrentDepthBox.HighlightOnUserModify = true;
      this.m_CurrentDepthBox.Location = new Point(2, 94);
      this.m_CurrentDepthBox.Margin = new Padding(5);
      this.m_CurrentDepthBox.Name = "m_CurrentDepthBox";
      this.m_CurrentDepthBox.ReadOnly = true;
      this.m_CurrentDepthBox.Size = new Size(196, 26);
      this.m_CurrentDepthBox.TabIndex = 2;
      this.m_CurrentDepthBox.UserModified = false;
      this.m_CurrentDepthBox.Valid = false;
      this.m_CurrentGridPositionBox.AutoSize = true;
      this.m_CurrentGridPositionBox.BackColor = Color.Black;
      this.m_CurrentGridPositionBox.DecimalPlaces = 1U;
      this.m_CurrentGridPositionBox.Eastings = double.NaN;
      this.m_CurrentGridPositionBox.EastingsReadOnly = true;
      this.m_CurrentGridPositionBox.EastingsValid = false;
      this.m_CurrentGridPositionBox.Font = new Font("Microsoft Sans Serif", 12f, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
      this.m_CurrentGridPositionBox.HighlightBackColor = Color.FromArgb(byte.MaxValue, 164, 0);
      this.m_CurrentGridPositionBox.HighlightForeColor = Color.Black;
      this.m_CurrentGridPositionBox.HighlightOnUserModify = true;
      this.m_CurrentGridPositionBox.Location = new Point(2, 22);
      this.m_CurrentGridPositionBox.Margin = new Padding(5);
      this.m_CurrentGridPositionBox.Name = "m_CurrentGridPositionBox";
      this.m_CurrentGridPositionBox.Northings = double.NaN;
      this.m_CurrentGridPositionBox.NorthingsReadOnly = true;
      this.m_CurrentGridPositionBox.NorthingsValid = false;
      this.m_CurrentGridPositionBox.ReadOnly = true;
      this.m_CurrentGridPositionBox.Size = new Size(196, 62);
      this.m_CurrentGridPositionBox.TabIndex = 1;
      this.m_CurrentGridPositionBox.UserModified = false;
      this.m_CurrentGridPositionBox.Valid = false;
      this.m_PositionIsEditableCheckBox.AutoSize = true;
      this.m_PositionIsEditableCheckBox.BackColor = Color.Black;
      this.m_PositionIsEditableCheckBox.Font = new Font("Microsoft Sans Serif", 9f);
      this.m_PositionIsEditableCheckBox.ForeColor = Color.SteelBlue;
      this.m_PositionIsEditableCheckBox.HighlightBackColor = Color.FromArgb(byte.MaxValue, 164, 0);
      this.m_PositionIsEditableCheckBox.HighlightForeColor = Color.Black;
      this.m_PositionIsEditableCheckBox.HighlightOnUserModify = true;
      this.m_PositionIsEditableCheckBox.Location = new Point(60, 135);
      this.m_PositionIsEditableCheckBox.Margin = new Padding(5);
      this.m_PositionIsEditableCheckBox.Name = "m_PositionIsEditableCheckBox";
      this.m_PositionIsEditableCheckBox.RightToLeft = RightToLeft.Yes;
      this.m_PositionIsEditableCheckBox.Size = new Size(47, 20);
      this.m_PositionIsEditableCheckBox.TabIndex = 3;
      this.m_PositionIsEditableCheckBox.Text = "Edit";
      this.m_PositionIsEditableCheckBox.UserModified = false;
      this.m_PositionIsEditableCheckBox.UseVisualStyleBackColor = true;
      this.m_WorldCoordinateHintLabel.AutoSize = true;
      this.m_WorldCoordinateHintLabel.BackColor = Color.Black;
      this.m_WorldCoordinateHintLabel.Font = new Font("Microsoft Sans Serif", 9f);
      this.m_WorldCoordinateHintLabel.ForeColor = Color.SteelBlue;
      this.m_WorldCoordinateHintLabel.Location = new Point(79, 161);
      this.m_WorldCoordinateHintLabel.Name = "m_WorldCoordinateHintLabel";
      this.m_WorldCoordinateHintLabel.Size = new Size(116, 15);
      this.m_WorldCoordinateHintLabel.TabIndex = 3;
      this.m_WorldCoordinateHintLabel.Text = "(World Coordinates)";
      this.m_TrackingStateLabel.AutoSize = true;
      this.m_TrackingStateLabel.BackColor = Color.Black;
      this.m_TrackingStateLabel.Font = new Font("Microsoft Sans Serif", 9f);
      this.m_TrackingStateLabel.ForeColor = Color.SteelBlue;
      this.m_TrackingStateLabel.Location = new Point(31, 27);
      this.m_TrackingStateLabel.Name = "m_TrackingStateLabel";
      this.m_TrackingStateLabel.Size = new Size(54, 15);
      this.m_TrackingStateLabel.TabIndex = 3;
      this.m_TrackingStateLabel.Text = "Tracking";
      this.standardGroupBox2.BackColor = Color.Black;
      this.standardGroupBox2.Controls.Add(this.m_UpdateRateNumericEdit);
      this.standardGroupBox2.Controls.Add(this.m_UpdateRateLabel2);
      this.standardGroupBox2.Controls.Add(this.elementHost6);
      this.standardGroupBox2.Controls.Add(this.m_TimeSyncActiveLabel);
      this.standardGroupBox2.Controls.Add(this.m_UpdateRateLabel1);
      this.standardGroupBox2.Controls.Add(this.m_TrackingStateLabel);
      this.standardGroupBox2.Font = new Font("Microsoft Sans Serif", 9f);
      this.standardGroupBox2.ForeColor = Color.SteelBlue;
      this.standardGroupBox2.Location = new Point(209, 4);
      this.standardGroupBox2.Name = "standardGroupBox2";
      this.standardGroupBox2.Size = new Size(218, 191);
      this.standardGroupBox2.TabIndex = 3;
      this.standardGroupBox2.TabStop = false;
      this.standardGroupBox2.Text = "Tracking Parameters";
      this.m_UpdateRateLabel2.AutoSize = true;
      this.m_UpdateRateLabel2.BackColor = Color.Black;
      this.m_UpdateRateLabel2.Font = new Font("Microsoft Sans Serif", 9f);
      this.m_UpdateRateLabel2.ForeColor = Color.SteelBlue;
      this.m_UpdateRateLabel2.Location = new Point(167, 63);
      this.m_UpdateRateLabel2.Name = "m_UpdateRateLabel2";
      this.m_UpdateRateLabel2.Size = new Size(26, 15);
      this.m_UpdateRateLabel2.TabIndex = 3;
      this.m_UpdateRateLabel2.Text = "sec";
      this.elementHost6.Location = new Point(93, 23);
      this.elementHost6.Name = "elementHost6";
      this.elementHost6.Size = new Size(119, 26);
      this.elementHost6.TabIndex = 51;
      this.elementHost6.Text = "elementHost1";
      this.elementHost6.Child = this.m_TrackingStateCombo;
      this.m_TimeSyncActiveLabel.AutoSize = true;
      this.m_TimeSyncActiveLabel.BackColor = Color.Black;
      this.m_TimeSyncActiveLabel.Font = new Font("Microsoft Sans Serif", 9f);
      this.m_TimeSyncActiveLabel.ForeColor = Color.SteelBlue;
      this.m_TimeSyncActiveLabel.Location = new Point(6, 160);
      this.m_TimeSyncActiveLabel.Name = "m_TimeSyncActiveLabel";
      this.m_TimeSyncActiveLabel.Size = new Size(161, 15);
      this.m_TimeSyncActiveLabel.TabIndex = 3;
      this.m_TimeSyncActiveLabel.Text = "Acoustic Time Sync is active.";
      this.AutoScaleMode = AutoScaleMode.None;
      this.Controls.Add(this.m_CurrentPositionGroupBox);
      this.Controls.Add(this.standardGroupBox2);
      this.ForeColor = Color.SteelBlue;
      this.Name = nameof (VehiclePropertyTracking);
      this.m_CurrentPositionGroupBox.ResumeLayout(false);
      this.m_CurrentPositionGroupBox.PerformLayout();
      this.standardGroupBox2.ResumeLayout(false);
      this.standardGroupBox2.PerformLayout();
      this.ResumeLayout(false);
    }
  }
}
