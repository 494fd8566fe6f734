/*
 * Shows and edits a vehicle's name and the devices that supply its pitch/roll, heading and depth,
 * with manual heading and depth entry when a Manual device is chosen. The host pushes changes
 * through UpdateUIAfterReferenceFrameChanged, which refreshes only the control groups whose bits
 * are set in the event's ModifiedField mask. While the user edits, the heading and depth selection
 * handlers switch the matching manual box between locked and editable. TestForInvalidSettings
 * rejects a Manual choice that has no value, and ApplyChangedUISettings writes only the controls
 * flagged UserModified to the reference frame, logging each change through m_UserTransactionLog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Ixmebex.UIControls;
using Ixmebex.NReferenceFrame;
using Ixmebex.Filters;
using Ixmebex.UID;
using Ixmebex.Colours;

namespace Ixmebex.UIPropertyControls
{
	/// <summary>
	/// Defines a generic authored type UI for a Vehicle

	/// </summary>
	public class VehiclePropertyMain : PropertyBase
	{
		#region Fields
		// Required designer variable.
		private System.ComponentModel.IContainer components = null;

		protected StandardGroupBox m_GeneralGroupBox;
		protected StandardLabel m_NameLabel;
		/// <summary>
		/// Vehicle name entry, limited to 16 characters with Enter disabled; the constructor also
		/// bars file path characters.
		/// </summary>
		protected StandardTextBox m_Name;
		StandardGroupBox standardGroupBox3;
		StandardLabel standardLabel2;
		StandardLabel standardLabel1;
		/// <summary>
		/// Manual heading entry from 0 to 359.999 with three decimals; it starts locked and empty,
		/// and NaN means no manual heading.
		/// </summary>
		HeadingBox ManualHeadingBox;
		private StandardLabel ManualHeadingLabel;
		private StandardLabel standardLabel3;
		/// <summary>
		/// Manual depth entry with one decimal; it starts as NaN, which means no manual depth, and
		/// its lock state is set by refreshes and the depth selection handler.
		/// </summary>
		private DepthBox ManualDepthBox;
		private StandardLabel standardLabel4;
		private StandardLabel ManualDepthLabel;
		/// <summary>
		/// Each ElementHost carries one WPF ProteusCombo as its Child so the combo can sit in this
		/// Windows Forms panel.
		/// </summary>
		System.Windows.Forms.Integration.ElementHost elementHost1;
		private Ixmebex.UI.Controls.Simple.ProteusCombo m_SelectedPitchRollDeviceCombo;
		System.Windows.Forms.Integration.ElementHost elementHost2;
		/// <summary>
		/// The list includes a Manual entry, matched by HeadingDeviceUID.Manual, which unlocks
		/// ManualHeadingBox.
		/// </summary>
		private Ixmebex.UI.Controls.Simple.ProteusCombo m_SelectedHeadingDeviceCombo;
		System.Windows.Forms.Integration.ElementHost elementHost3;
		/// <summary>
		/// The list includes a Manual entry, matched by DepthDeviceUID.Manual, which unlocks
		/// ManualDepthBox.
		/// </summary>
		private Ixmebex.UI.Controls.Simple.ProteusCombo m_SelectedDepthDeviceCombo;
		#endregion // Fields

		#region Construction
		/// <summary>
		/// Constructor
		/// </summary>
		public VehiclePropertyMain() : base()
		{
			// The controls must exist before the handlers below are attached and before m_Name is
			// configured.
			InitializeComponent();
			
			// Ensure that the combo selection event is correctly handles if the user selects the manual option
			m_SelectedHeadingDeviceCombo.SelectionChangedEvent += M_SelectedHeadingDeviceCombo_SelectionChangedEvent;
			// Only the heading and depth combos get handlers because only they have a manual box
			// to lock or unlock.
			m_SelectedDepthDeviceCombo.SelectionChangedEvent += M_SelectedDepthDeviceCombo_SelectionChangedEvent;

			// Initialize the UI to default values
			UpdateUIAfterReferenceFramePositionChanged( null );

			// Setup the day/night colours and register for updates to enable batched changes
			SettingDayTimeColorsChanged();

			// The vehicle name is used in the file system when saving the DataLogFile, therefore ensure unauthorative characters are not used
			m_Name.AllowFilePathCharacters = false;
		}
		#endregion // Construction

		#region Public Methods
		/// <summary>
		/// Updates all UI controls with the values from the property container.


		/// </summary>
		/// <param name="args">An IReferenceFrame.ReferenceFrameChangedEventArgs object defining what data on the property container has changed</param>
		public override void UpdateUIAfterReferenceFrameChanged( ReferenceFrameChangedEventArgs args )
		{		
			// Nothing is refreshed if there is no reference frame or no change mask. Each block
			// below tests one bit, so an event with several bits set refreshes several groups in
			// one call.
			IReferenceFrame refFrame = PropertyContainer.LookupReferenceFrame();
			if( refFrame == null || args == null )
				return;

			// Name
			if( ( (long)args.ModifiedField & 0x1L ) != 0 )
			{	
				// Update the name field
				this.UpdateName( m_Name, refFrame );
			}

			// Available heading devices
			if( ( (long)args.ModifiedField & 0x2000L ) != 0)
			{
				// Update the drop down combo boxes
				m_SelectedHeadingDeviceCombo.Clear();
				// The list is rebuilt from the frame in the frame's order, so a position in the
				// frame's list is also the combo index.
				m_SelectedHeadingDeviceCombo.AddRange(refFrame.Data.AvailableHeadingDevices.ToArray());
				// Find the entry for the selected device

				for( int i=0; i<refFrame.Data.AvailableHeadingDevices.Count; i++ )
				{
					// A device is selected by UID match; if nothing matches, SelectedIndex is left
					// untouched.
					if( refFrame.Data.AvailableHeadingDevices[i].UID == refFrame.Data.SelectedHeadingDeviceUID )
					{
						m_SelectedHeadingDeviceCombo.SelectedIndex = i;
						break;
					}
				}

				// The pitch/roll list is rebuilt under the same mask bit as the heading list;
				// there is no separate test for it.
				m_SelectedPitchRollDeviceCombo.Clear();
				List<NameUIDPair> nuiDevices = refFrame.Data.AvailablePitchRollDevices;
				List<NameUIDPair> removedInternalDevices = new List<NameUIDPair>();

				// On the variants these checks detect, devices named Internal (case-insensitive,
				// current culture) are dropped; e.g. [Internal, X, Y] becomes [X, Y], and a
				// selected UID matching Y gets index 1.
				if(ProductSettings.IsRanger2Micro() || ProductSettings.IsRanger2MiniOrMicro())
				{
					foreach (NameUIDPair n in nuiDevices)
					{
						if (string.Compare(n.Name, "Internal", StringComparison.CurrentCultureIgnoreCase) != 0)
							removedInternalDevices.Add(n);
					}
				}
				else
				{
					// Here the local name refers to the frame's own list, not a copy, so it is
					// only read.
					removedInternalDevices = nuiDevices;
				}

				m_SelectedPitchRollDeviceCombo.AddRange(removedInternalDevices.ToArray());

				// Find the entry for the selected device
				for( int i=0; i<removedInternalDevices.Count; i++ )
				{
					// The indices are into the filtered list, which matches the combo items;
					// indexing nuiDevices instead would be off by one for each removed Internal
					// entry.
					if( removedInternalDevices[i].UID == refFrame.Data.SelectedPitchRollDeviceUID )
					{
						m_SelectedPitchRollDeviceCombo.SelectedIndex = i;
						break;
					}
				}
			}

			// Available depth devices
			if( ( (long)args.ModifiedField & 0x800000000L ) != 0 )
			{
				// Update the drop down combo boxes
				m_SelectedDepthDeviceCombo.Clear();
			
				// The array is snapshotted once so the combo items and the matching loop walk the
				// same sequence.
				NameUIDPair [] depthDevices = refFrame.Data.AvailableDepthDevices.ToArray();
				
				m_SelectedDepthDeviceCombo.AddRange( depthDevices );

				// Find the entry for the selected device
				for( int i=0; i<depthDevices.Length; i++ )
				{
					if( depthDevices[i].UID == refFrame.Data.SelectedDepthDeviceUID )
					{
						m_SelectedDepthDeviceCombo.SelectedIndex = i;
						break;
					}
				}
			}

			// Manual depth
			if( ( (long)args.ModifiedField & 0x4000000L ) != 0 )
			{
				// A NaN from the frame locks the box and shows it empty; any number unlocks it for
				// editing.
				double manualDepth = refFrame.GetManualDepth();
				ManualDepthBox.ReadOnly = double.IsNaN( manualDepth );
				ManualDepthBox.Depth = manualDepth;

				// Update control colours
				ApplicationColours.SetContainerControlColours( ManualDepthBox );
			}

			// Manual heading
			if( ( (long)args.ModifiedField & 0x8000000L ) != 0 )
			{
				// A NaN from the frame locks the box; any number unlocks it for editing.
				double heading = refFrame.GetManualHeading();
				ManualHeadingBox.ReadOnly = double.IsNaN( heading );
				// Values above the box's MaxValue are clamped before display; e.g. 359.9996 shows
				// as 359.999.
				if(heading > 359.999)
				{
					heading = 359.999;
				}
				ManualHeadingBox.Heading = heading;

				// Update control colours
				ApplicationColours.SetContainerControlColours( ManualHeadingBox );
			}
		}

		#endregion // Public Methods

		#region Private methods
		/// <summary>
		/// After the heading device has been chyanged, if the user selects manual input, enable the manual field


		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void M_SelectedHeadingDeviceCombo_SelectionChangedEvent(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			// Find the currently selected item
			NameUIDPair selected = m_SelectedHeadingDeviceCombo.SelectedItem as NameUIDPair;

			if (selected != null)
			{
				// Only the Manual entry unlocks the box; any real device locks it. The colour
				// refresh follows so the display reflects the new lock state.
				bool isManual = (selected.UID == HeadingDeviceUID.Manual);
				ManualHeadingBox.ReadOnly = !isManual;
				ApplicationColours.SetContainerControlColours(ManualHeadingBox);
							
				// If the heading device has been switched to manual and no heading is set, mark the field as modified so the user supplies one. Otherwise,
				// set the manual heading to invalid
				if(isManual)
				{
					// A box that is still empty is flagged UserModified so that
					// ApplyChangedUISettings processes it; an existing value is kept as it is.
					if(double.IsNaN(ManualHeadingBox.Heading))
					{
						ManualHeadingBox.Heading = double.NaN;
						ManualHeadingBox.UserModified = true;
					}
				}
				else
				{
					// Reset the heading
					ManualHeadingBox.Heading = double.NaN;
				}
			}
		}

		/// <summary>
		/// After the depth device has been chyanged, if the user selects manual input, enable the manual field


		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void M_SelectedDepthDeviceCombo_SelectionChangedEvent(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			// Find the currently selected item
			NameUIDPair selected = m_SelectedDepthDeviceCombo.SelectedItem as NameUIDPair;

			if (selected != null)
			{
				// This mirrors the heading handler, keyed on DepthDeviceUID.Manual.
				bool isManual = (selected.UID == DepthDeviceUID.Manual);
				ManualDepthBox.ReadOnly = !isManual;
				ApplicationColours.SetContainerControlColours(ManualDepthBox);

				// If the depth device has been switched to manual and no depth is set, mark the field as modified so the user supplies one. Otherwise,
				// set the manual depth to invalid
				if(isManual)
				{
					if(double.IsNaN(ManualDepthBox.Depth))
					{
						ManualDepthBox.Depth = double.NaN;
						ManualDepthBox.UserModified = true;
					}
				}
				else
				{
					// Reset the depth
					ManualDepthBox.Depth = double.NaN;
				}
			}
		}

		/// <summary>
		/// Updates all UI controls with the values from the property container

		/// <note type="note">Vehicles are not affected by measurement updates, so this method does nothing</note>


		/// </summary>
		/// <param name="args">A class detailing which item(s) changed on the reference frame</param>
		public override void UpdateUIAfterReferenceFramePositionChanged( ReferenceFramePositionChangedEventArgs args )
		{
			// Do nothing - method only implemented binary compatiblity reasons
		}
			
		/// <summary>
		/// Validate any data edited by the user in this control and returns a an error string 

		/// describing any problems.


		/// </summary>
		/// <returns>If there are no errors, returns an empty string. Otherwise, returns a string describing the errors</returns>
		public override string TestForInvalidSettings()
		{
			// An empty string means valid. Only one message is returned even when both heading and
			// depth fail.
			string result = string.Empty;

			// Test whether either device is set to manual but the manual field is invalid
			NameUIDPair headingItem = m_SelectedHeadingDeviceCombo.SelectedItem as NameUIDPair;
			NameUIDPair depthItem = m_SelectedDepthDeviceCombo.SelectedItem as NameUIDPair;
				
			// Each flag is true only when Manual is selected and the box still holds NaN. For
			// example, Manual with 45.0 passes, Manual with an empty box fails, and a real device
			// with NaN passes.
			bool headingManualMode = (headingItem != null && headingItem.UID == HeadingDeviceUID.Manual) && double.IsNaN(ManualHeadingBox.Heading);
			bool depthManualMode = (depthItem != null && depthItem.UID == DepthDeviceUID.Manual) && double.IsNaN(ManualDepthBox.Depth);	

			if(headingManualMode || depthManualMode)
			{
				result = "When a sensor is set to manual, a value must be supplied";
			}

			return result;
		}

		/// <summary>
		/// Validate and apply any data edited by the user in this control.

		/// </summary>
		/// <returns>True if the data has been applied, otherwise false.</returns>
		public override bool ApplyChangedUISettings(bool bDontApplyToPhysicalDevice)
		{			
			// Returns false only when there is no reference frame; otherwise it returns true, even
			// if no control was modified.
			IReferenceFrame refFrame = PropertyContainer.LookupReferenceFrame();
			if( refFrame == null )
				return false;
			
			// Handle the name field
			if( m_Name.UserModified )
			{	
				// The name is set first so that the log label built next reads back the new name.
				refFrame.SetName( this.m_Name.Text );
			}

			// Prepare for User Action Control (UAC) transactions
			string uacAction = string.Format( "Change Vehicle {0}", refFrame.GetName() );																														

			// Only controls flagged UserModified are written, so untouched settings leave the
			// frame as it is.
			if( m_SelectedPitchRollDeviceCombo.UserModified && (m_SelectedPitchRollDeviceCombo.SelectedItem as NameUIDPair) != null )
			{
				// Try to apply the cached pitch / roll device UID
				refFrame.SetSelectedPitchRollDeviceUID( (m_SelectedPitchRollDeviceCombo.SelectedItem as NameUIDPair).UID as DeviceUID );				
				// The log records the item's ToString() text rather than its UID.
				m_UserTransactionLog.LogUserTransaction( uacAction, "SelectedPitchRollDevice", m_SelectedPitchRollDeviceCombo.SelectedItem.ToString() );
			}

			// The device is applied before the manual heading block. Leaving Manual therefore
			// disables the frame's manual heading first, while choosing Manual lets the block
			// below enable it with the typed value.
			if( m_SelectedHeadingDeviceCombo.UserModified )
			{
				// If the combo item is null - can't set a value
				NameUIDPair headingItem = m_SelectedHeadingDeviceCombo.SelectedItem as NameUIDPair;

				if( headingItem != null )
				{
					// Try to apply the cached heading device UID
					refFrame.SetSelectedHeadingDeviceUID( (m_SelectedHeadingDeviceCombo.SelectedItem as NameUIDPair).UID as DeviceUID );
					
					// If the user hasn't selected manual, clear any manual value
					if(headingItem.UID != HeadingDeviceUID.Manual)
					{
						// Leaving Manual clears the frame's manual heading; the selection handler
						// has already reset the box to NaN.
						refFrame.DisableManualHeading();
					}

					m_UserTransactionLog.LogUserTransaction(uacAction, "SelectedHeadingDevice", m_SelectedHeadingDeviceCombo.SelectedItem.ToString());
				}
			}

			// Manual Heading
			if( this.ManualHeadingBox.UserModified )
			{
				// If the manual heading combo is set, also update the manual vehicle heading value								
				NameUIDPair headingItem = m_SelectedHeadingDeviceCombo.SelectedItem as NameUIDPair;

				// A typed heading reaches the frame only while Manual is selected; with any other
				// device it is logged but not applied.
				if(headingItem != null && headingItem.UID == HeadingDeviceUID.Manual )
				{
					double manualHeading = this.ManualHeadingBox.Heading;

					// The heading is clamped and written back so the box shows the value that was
					// applied; e.g. 360.0 becomes 359.999.
					if(manualHeading > 359.999)
					{
						manualHeading = 359.999;
						this.ManualHeadingBox.Heading = manualHeading;
					}
					
					refFrame.EnableManualHeading( manualHeading );
				}
				
				m_UserTransactionLog.LogUserTransaction( uacAction, "ManualHeading", this.ManualHeadingBox.Heading.ToString() );
			}

			// Remaining depth device operations
			if( m_SelectedDepthDeviceCombo.UserModified )
			{
				// If the combo item is null - can't set a value
				NameUIDPair depthItem = m_SelectedDepthDeviceCombo.SelectedItem as NameUIDPair;

				// A null selection skips the whole step: no device change, no manual-depth disable
				// and no log entry.
				if( depthItem != null )
				{
					// Try to apply the cached depth device UID
					refFrame.SetSelectedDepthDeviceUID( (m_SelectedDepthDeviceCombo.SelectedItem as NameUIDPair).UID as DeviceUID );

					// If the user hasn't selected manual, clear any manual value
					if(depthItem.UID != DepthDeviceUID.Manual)
					{
						// Leaving Manual clears the frame's manual depth; the selection handler
						// has already reset the box to NaN.
						refFrame.DisableManualDepth();
					}					

					m_UserTransactionLog.LogUserTransaction(uacAction, "SelectedDepthDevice", m_SelectedDepthDeviceCombo.SelectedItem.ToString());
				}
			}

			// Manual Depth
			if( this.ManualDepthBox.UserModified )
			{
				// If the manual depth combo is set, also update the manual vehicle depth value

				NameUIDPair depthItem = m_SelectedDepthDeviceCombo.SelectedItem as NameUIDPair;
				// Depth has no clamp here, so the box value is passed on as it stands.
				if(depthItem != null && depthItem.UID == DepthDeviceUID.Manual)
				{
					refFrame.EnableManualDepth(this.ManualDepthBox.Depth);
				}

				// Like the heading entry, this is logged whenever the box was modified, even if
				// the value was not applied.
				m_UserTransactionLog.LogUserTransaction(uacAction, "ManualDepth", this.ManualDepthBox.Depth.ToString());
			}
			
			return true;
		}
		#endregion // Private methods

		#region Override Methods
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are disposed only on an explicit Dispose; base.Dispose runs in
			// both cases.
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.

		/// </summary>
		private void InitializeComponent()
		{
			this.m_GeneralGroupBox = new Ixmebex.UIControls.StandardGroupBox();
			this.m_NameLabel = new Ixmebex.UIControls.StandardLabel();
			this.m_Name = new Ixmebex.UIControls.StandardTextBox();
			this.standardGroupBox3 = new Ixmebex.UIControls.StandardGroupBox();
			this.ManualDepthLabel = new Ixmebex.UIControls.StandardLabel();
			this.ManualDepthBox = new Ixmebex.UIControls.DepthBox();
			this.standardLabel4 = new Ixmebex.UIControls.StandardLabel();
			this.standardLabel3 = new Ixmebex.UIControls.StandardLabel();
			this.ManualHeadingLabel = new Ixmebex.UIControls.StandardLabel();
			this.ManualHeadingBox = new Ixmebex.UIControls.HeadingBox();
			this.standardLabel2 = new Ixmebex.UIControls.StandardLabel();
			this.standardLabel1 = new Ixmebex.UIControls.StandardLabel();
			this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
			this.m_SelectedPitchRollDeviceCombo = new Ixmebex.UI.Controls.Simple.ProteusCombo();
			this.elementHost2 = new System.Windows.Forms.Integration.ElementHost();
			this.m_SelectedHeadingDeviceCombo = new Ixmebex.UI.Controls.Simple.ProteusCombo();
			this.elementHost3 = new System.Windows.Forms.Integration.ElementHost();
			this.m_SelectedDepthDeviceCombo = new Ixmebex.UI.Controls.Simple.ProteusCombo();
			this.m_GeneralGroupBox.SuspendLayout();
			this.standardGroupBox3.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_GeneralGroupBox
			// 
			this.m_GeneralGroupBox.BackColor = System.Drawing.Color.Black;
			this.m_GeneralGroupBox.Controls.Add(this.m_NameLabel);
			this.m_GeneralGroupBox.Controls.Add(this.m_Name);
			this.m_GeneralGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_GeneralGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_GeneralGroupBox.Location = new System.Drawing.Point(3, 3);
			this.m_GeneralGroupBox.Name = "m_GeneralGroupBox";
			this.m_GeneralGroupBox.Size = new System.Drawing.Size(423, 60);
			this.m_GeneralGroupBox.TabIndex = 0;
			this.m_GeneralGroupBox.TabStop = false;
			this.m_GeneralGroupBox.Text = "General";
			// 
			// m_NameLabel
			// 
			this.m_NameLabel.AutoSize = true;
			this.m_NameLabel.BackColor = System.Drawing.Color.Black;
			this.m_NameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_NameLabel.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_NameLabel.Location = new System.Drawing.Point(11, 28);
			this.m_NameLabel.Name = "m_NameLabel";
			this.m_NameLabel.Size = new System.Drawing.Size(41, 15);
			this.m_NameLabel.TabIndex = 3;
			this.m_NameLabel.Text = "Name";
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
			// standardGroupBox3
			// 
			this.standardGroupBox3.BackColor = System.Drawing.Color.Black;
			this.standardGroupBox3.Controls.Add(this.elementHost3);
			this.standardGroupBox3.Controls.Add(this.elementHost2);
			this.standardGroupBox3.Controls.Add(this.elementHost1);
			this.standardGroupBox3.Controls.Add(this.ManualDepthLabel);
			this.standardGroupBox3.Controls.Add(this.ManualDepthBox);
			this.standardGroupBox3.Controls.Add(this.standardLabel4);
			this.standardGroupBox3.Controls.Add(this.standardLabel3);
			this.standardGroupBox3.Controls.Add(this.ManualHeadingLabel);
			this.standardGroupBox3.Controls.Add(this.ManualHeadingBox);
			this.standardGroupBox3.Controls.Add(this.standardLabel2);
			this.standardGroupBox3.Controls.Add(this.standardLabel1);
			this.standardGroupBox3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.standardGroupBox3.ForeColor = System.Drawing.Color.SteelBlue;
			this.standardGroupBox3.Location = new System.Drawing.Point(3, 69);
			this.standardGroupBox3.Name = "standardGroupBox3";
			this.standardGroupBox3.Size = new System.Drawing.Size(423, 140);
			this.standardGroupBox3.TabIndex = 1;
			this.standardGroupBox3.TabStop = false;
			this.standardGroupBox3.Text = "Attitude / Heading / Depth Devices used for Tracking";
			// 
			// ManualDepthLabel
			// 
			this.ManualDepthLabel.BackColor = System.Drawing.Color.Black;
			this.ManualDepthLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.ManualDepthLabel.ForeColor = System.Drawing.Color.SteelBlue;
			this.ManualDepthLabel.Location = new System.Drawing.Point(219, 91);
			this.ManualDepthLabel.Name = "ManualDepthLabel";
			this.ManualDepthLabel.Size = new System.Drawing.Size(58, 32);
			this.ManualDepthLabel.TabIndex = 12;
			this.ManualDepthLabel.Text = "Manual Depth";
			this.ManualDepthLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// ManualDepthBox
			// 
			this.ManualDepthBox.AutoSize = true;
			this.ManualDepthBox.BackColor = System.Drawing.Color.Black;
			this.ManualDepthBox.DecimalPlaces = ((uint)(1u));
			this.ManualDepthBox.Depth = double.NaN;
			this.ManualDepthBox.DepthLabel = "";
			this.ManualDepthBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ManualDepthBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
			this.ManualDepthBox.HighlightForeColor = System.Drawing.Color.Black;
			this.ManualDepthBox.HighlightOnUserModify = true;
			this.ManualDepthBox.Location = new System.Drawing.Point(219, 93);
			this.ManualDepthBox.Margin = new System.Windows.Forms.Padding(5);
			this.ManualDepthBox.Name = "ManualDepthBox";
			this.ManualDepthBox.ReadOnly = false;
			this.ManualDepthBox.Size = new System.Drawing.Size(196, 26);
			this.ManualDepthBox.TabIndex = 4;
			this.ManualDepthBox.UserModified = false;
			this.ManualDepthBox.Valid = false;
			// 
			// standardLabel4
			// 
			this.standardLabel4.AutoSize = true;
			this.standardLabel4.BackColor = System.Drawing.Color.Black;
			this.standardLabel4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.standardLabel4.ForeColor = System.Drawing.Color.SteelBlue;
			this.standardLabel4.Location = new System.Drawing.Point(39, 99);
			this.standardLabel4.Name = "standardLabel4";
			this.standardLabel4.Size = new System.Drawing.Size(40, 15);
			this.standardLabel4.TabIndex = 11;
			this.standardLabel4.Text = "Depth";
			// 
			// standardLabel3
			// 
			this.standardLabel3.AutoSize = true;
			this.standardLabel3.BackColor = System.Drawing.Color.Black;
			this.standardLabel3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.standardLabel3.ForeColor = System.Drawing.Color.SteelBlue;
			this.standardLabel3.Location = new System.Drawing.Point(381, 66);
			this.standardLabel3.Name = "standardLabel3";
			this.standardLabel3.Size = new System.Drawing.Size(36, 15);
			this.standardLabel3.TabIndex = 9;
			this.standardLabel3.Text = "(true)";
			this.standardLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// ManualHeadingLabel
			// 
			this.ManualHeadingLabel.BackColor = System.Drawing.Color.Black;
			this.ManualHeadingLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.ManualHeadingLabel.ForeColor = System.Drawing.Color.SteelBlue;
			this.ManualHeadingLabel.Location = new System.Drawing.Point(219, 56);
			this.ManualHeadingLabel.Name = "ManualHeadingLabel";
			this.ManualHeadingLabel.Size = new System.Drawing.Size(58, 32);
			this.ManualHeadingLabel.TabIndex = 2;
			this.ManualHeadingLabel.Text = "Manual Heading";
			this.ManualHeadingLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// ManualHeadingBox
			// 
			this.ManualHeadingBox.AutoSize = true;
			this.ManualHeadingBox.BackColor = System.Drawing.Color.Black;
			this.ManualHeadingBox.DecimalPlaces = ((uint)(3u));
			this.ManualHeadingBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ManualHeadingBox.Heading = double.NaN;
			this.ManualHeadingBox.HeadingLabel = "";
			this.ManualHeadingBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
			this.ManualHeadingBox.HighlightForeColor = System.Drawing.Color.Black;
			this.ManualHeadingBox.HighlightOnUserModify = true;
			this.ManualHeadingBox.Location = new System.Drawing.Point(220, 60);
			this.ManualHeadingBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.ManualHeadingBox.MaxValue = 359.999D;
			this.ManualHeadingBox.MinValue = 0D;
			this.ManualHeadingBox.Name = "ManualHeadingBox";
			this.ManualHeadingBox.ReadOnly = true;
			this.ManualHeadingBox.Size = new System.Drawing.Size(196, 27);
			this.ManualHeadingBox.TabIndex = 2;
			this.ManualHeadingBox.UserModified = false;
			this.ManualHeadingBox.Valid = false;
			// 
			// standardLabel2
			// 
			this.standardLabel2.AutoSize = true;
			this.standardLabel2.BackColor = System.Drawing.Color.Black;
			this.standardLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.standardLabel2.ForeColor = System.Drawing.Color.SteelBlue;
			this.standardLabel2.Location = new System.Drawing.Point(25, 66);
			this.standardLabel2.Name = "standardLabel2";
			this.standardLabel2.Size = new System.Drawing.Size(54, 15);
			this.standardLabel2.TabIndex = 8;
			this.standardLabel2.Text = "Heading";
			// 
			// standardLabel1
			// 
			this.standardLabel1.AutoSize = true;
			this.standardLabel1.BackColor = System.Drawing.Color.Black;
			this.standardLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.standardLabel1.ForeColor = System.Drawing.Color.SteelBlue;
			this.standardLabel1.Location = new System.Drawing.Point(14, 36);
			this.standardLabel1.Name = "standardLabel1";
			this.standardLabel1.Size = new System.Drawing.Size(65, 15);
			this.standardLabel1.TabIndex = 8;
			this.standardLabel1.Text = "Pitch / Roll";
			// 
			// elementHost1
			// 
			this.elementHost1.Location = new System.Drawing.Point(83, 29);
			this.elementHost1.Name = "elementHost1";
			this.elementHost1.Size = new System.Drawing.Size(126, 26);
			this.elementHost1.TabIndex = 51;
			this.elementHost1.Text = "elementHost1";
			this.elementHost1.Child = this.m_SelectedPitchRollDeviceCombo;
			// 
			// elementHost2
			// 
			this.elementHost2.Location = new System.Drawing.Point(83, 61);
			this.elementHost2.Name = "elementHost2";
			this.elementHost2.Size = new System.Drawing.Size(126, 26);
			this.elementHost2.TabIndex = 51;
			this.elementHost2.Text = "elementHost1";
			this.elementHost2.Child = this.m_SelectedHeadingDeviceCombo;
			// 
			// elementHost3
			// 
			this.elementHost3.Location = new System.Drawing.Point(83, 93);
			this.elementHost3.Name = "elementHost3";
			this.elementHost3.Size = new System.Drawing.Size(126, 26);
			this.elementHost3.TabIndex = 51;
			this.elementHost3.Text = "elementHost1";
			this.elementHost3.Child = this.m_SelectedDepthDeviceCombo;
			// 
			// VehiclePropertyMain
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.standardGroupBox3);
			this.Controls.Add(this.m_GeneralGroupBox);
			this.Name = "VehiclePropertyMain";
			this.m_GeneralGroupBox.ResumeLayout(false);
			this.m_GeneralGroupBox.PerformLayout();
			this.standardGroupBox3.ResumeLayout(false);
			this.standardGroupBox3.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion // Windows Form Designer generated code
		#endregion // Override Methods		
	}
}
