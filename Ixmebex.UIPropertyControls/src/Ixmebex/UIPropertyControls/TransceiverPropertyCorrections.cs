/*
 * Panel that shows and edits a transceiver's mounting orientation against the vessel and its
 * factory pitch and roll corrections. Two refresh overrides fill the edit boxes: one from the
 * reference frame's orientation, the other from the transceiver device. ApplyChangedUISettings
 * writes back only the boxes the user edited, then records each write in the user transaction log.
 * Every method looks up the device and reference frame from PropertyContainer on each call, so the
 * panel keeps no copy of them between calls.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.NReferenceFrame;
using Ixmebex.UIControls;

namespace Ixmebex.UIPropertyControls
	{
	/// <summary>
	/// Property control showing the transceiver to ship corrections and the
	/// factory corrections of a transceiver selected in the Navigation Bar.
	/// </summary>
	public class TransceiverPropertyCorrections: PropertyBase
		{
		#region Designer fields
		private System.ComponentModel.IContainer components;
		private StandardGroupBox standardGroupBox1;
		private StandardGroupBox standardGroupBox2;
		private HeadingBox m_HeadingTransceiverToShipCorrectionsBox;
		private PitchRollBox m_PitchRollTransceiverToShipCorrectionsBox;
		private PitchRollBox m_PitchRollFactoryCorrectionsBox;
		#endregion Designer fields

		#region Constructor and destructor methods
		/// <summary>
		/// Constructor: Create a device property display box
		/// </summary>
		public TransceiverPropertyCorrections()
			{
			InitializeComponent();
			// Ensure the day-time colors are initially correct
			this.SettingDayTimeColorsChanged();
			}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
			{
			// Managed children are released only on an explicit Dispose call, not from the
			// finalizer path.
			if (disposing && (components != null))
				{ components.Dispose(); }
			base.Dispose(disposing);
			}

		#endregion Constructor and destructor methods

		#region Overriden Methods

		#region UI Updating DataBinding Methods
		/// <summary>
		/// Sets the specified IReferenceFrame for the PropertyContainer object
		/// to the control so that any changes may be reflected in the UI.
		/// This methods will now be called when an object to this control
		/// is sent.
		/// </summary>
		public override void UpdateUIAfterReferenceFrameChanged(ReferenceFrameChangedEventArgs args)
			{
			// Cache this property container's reference frame
			IReferenceFrame referenceFrame = this.PropertyContainer.LookupReferenceFrame();
			// Without a frame or event data the boxes keep their last values, which start as NaN
			// from the designer.
			if ((referenceFrame == null) || (args == null)) 
				return;

			// Bitmask test, so any other changed field leaves the orientation boxes untouched.
			if ((args.ModifiedField & ReferenceFramePropertyField.Orientation) != 0)
				{
				// The same three angles are written back through SetOrientation when the user
				// applies edits.
				Ixmebex.Generic.DataTypes.Primitives.IPitchRollHeading orientation = referenceFrame.GetOrientation();
				m_PitchRollTransceiverToShipCorrectionsBox.Pitch = orientation.Pitch;
				m_PitchRollTransceiverToShipCorrectionsBox.Roll = orientation.Roll;
				m_HeadingTransceiverToShipCorrectionsBox.Heading = orientation.Heading;
				}
			}
		/// <summary>
		/// Sets the specified DevicePropertyUpdateEventArgs for the PropertyContainer object
		/// to the control so that any changes may be reflected in the UI.
		/// This methods will be called only when a device has been created or removed
		/// for the propertyCintainer object.
		/// </summary>
		public override void UpdateUIAfterDevicePropertyChanged(Ixmebex.DeviceManager.Interface.DevicePropertyUpdateEventArgs args)
			{
			IDevice device = this.PropertyContainer.LookupDevice();
			ITransceiver xceiver = device as ITransceiver;
			// A device that is not a transceiver leaves the factory box unchanged.
			if (device == null || xceiver == null)
				return;

			double pitch, roll;
			xceiver.GetTransceiverFactoryCorrections(out pitch, out roll);
			m_PitchRollFactoryCorrectionsBox.Roll = roll;
			m_PitchRollFactoryCorrectionsBox.Pitch = pitch;
			}
		#endregion UI Updating DataBinding Methods

		#region ApplyChanges or Reset Methods
		/// <summary>
		/// Applies the changes of the UI to the physical device
		/// </summary>
		public override bool ApplyChangedUISettings(bool bDontApplyToPhysicalDevice)
			{
			// Both objects are looked up again here, because the device or frame may have changed
			// since the boxes were filled.
			IDevice device = this.PropertyContainer.LookupDevice();
			IReferenceFrame referenceFrame = this.PropertyContainer.LookupReferenceFrame();
			ITransceiver xceiver = device as ITransceiver;
			// Returns false before any write or log entry, so a missing device or frame changes
			// nothing.
			if (referenceFrame == null || device == null || xceiver == null)
				return false;

			// Construct a string to identiy this device (already checked it is non-null)
			string sDeviceName = "Change Transceiver Device " + referenceFrame.GetName();

			// First set the new factory corrections and then check for any other changes
			if (m_PitchRollFactoryCorrectionsBox.UserModified && m_PitchRollFactoryCorrectionsBox.Valid)
				{			
				// Factory corrections are written only when the box is both edited and valid, and
				// they go to the transceiver, not the reference frame.
				xceiver.SetTransceiverFactoryCorrections(m_PitchRollFactoryCorrectionsBox.Pitch, m_PitchRollFactoryCorrectionsBox.Roll);
				// The log entry uses current-culture formatting, so pitch 1.5 and roll -0.25 give
				// "P=1.5 R=-0.25" under a culture that uses a decimal point.
				string parameters = "P=" + m_PitchRollFactoryCorrectionsBox.Pitch.ToString() + 
					" R=" + m_PitchRollFactoryCorrectionsBox.Roll.ToString();
				m_UserTransactionLog.LogUserTransaction(sDeviceName, "FactoryCorrection", parameters);
				}
			// An edit in either box writes all three angles together, so an unedited heading is
			// written back with its displayed value.
			if (m_PitchRollTransceiverToShipCorrectionsBox.UserModified ||
				m_HeadingTransceiverToShipCorrectionsBox.UserModified)
				{
				if (!m_PitchRollTransceiverToShipCorrectionsBox.Valid || !m_HeadingTransceiverToShipCorrectionsBox.Valid)
					return false;
				referenceFrame.SetOrientation(m_PitchRollTransceiverToShipCorrectionsBox.Pitch,
					m_PitchRollTransceiverToShipCorrectionsBox.Roll, m_HeadingTransceiverToShipCorrectionsBox.Heading);
				// For example, pitch 0.5, roll -1 and heading 90 give "P=0.5 R=-1 H=90".
				string parameters = "P=" + m_PitchRollTransceiverToShipCorrectionsBox.Pitch.ToString() + 
					" R=" + m_PitchRollTransceiverToShipCorrectionsBox.Roll.ToString() + 
					" H=" + m_HeadingTransceiverToShipCorrectionsBox.Heading.ToString();
				m_UserTransactionLog.LogUserTransaction(sDeviceName, "TcvrToShipCorreciton", parameters);
				}
			// Also returns true when no box was edited and nothing was written or logged.
			return true;
			}
		#endregion ApplyChanges or Reset Methods

		#endregion Overriden Methods

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
			{
			this.standardGroupBox1 = new StandardGroupBox();
			this.m_HeadingTransceiverToShipCorrectionsBox = new HeadingBox();
			this.m_PitchRollTransceiverToShipCorrectionsBox = new PitchRollBox();
			this.standardGroupBox2 = new StandardGroupBox();
			this.m_PitchRollFactoryCorrectionsBox = new PitchRollBox();
			this.standardGroupBox1.SuspendLayout();
			this.standardGroupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// standardGroupBox1
			// 
			this.standardGroupBox1.BackColor = System.Drawing.Color.Black;
			this.standardGroupBox1.Controls.Add(this.m_HeadingTransceiverToShipCorrectionsBox);
			this.standardGroupBox1.Controls.Add(this.m_PitchRollTransceiverToShipCorrectionsBox);
			this.standardGroupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.standardGroupBox1.ForeColor = System.Drawing.Color.SteelBlue;
			this.standardGroupBox1.Location = new System.Drawing.Point(3, 3);
			this.standardGroupBox1.Name = "standardGroupBox1";
			this.standardGroupBox1.Size = new System.Drawing.Size(218, 138);
			this.standardGroupBox1.TabIndex = 0;
			this.standardGroupBox1.TabStop = false;
			this.standardGroupBox1.Text = "Transceiver to Ship Correction";
			// 
			// m_HeadingTransceiverToShipCorrectionsBox
			// 
			this.m_HeadingTransceiverToShipCorrectionsBox.AutoSize = true;
			this.m_HeadingTransceiverToShipCorrectionsBox.BackColor = System.Drawing.Color.Black;
			this.m_HeadingTransceiverToShipCorrectionsBox.DecimalPlaces = 3u;
			this.m_HeadingTransceiverToShipCorrectionsBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_HeadingTransceiverToShipCorrectionsBox.Heading = double.NaN;
			this.m_HeadingTransceiverToShipCorrectionsBox.HeadingLabel = "Heading";
			this.m_HeadingTransceiverToShipCorrectionsBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
			this.m_HeadingTransceiverToShipCorrectionsBox.HighlightForeColor = System.Drawing.Color.Black;
			this.m_HeadingTransceiverToShipCorrectionsBox.HighlightOnUserModify = true;
			this.m_HeadingTransceiverToShipCorrectionsBox.Location = new System.Drawing.Point(2, 94);
			this.m_HeadingTransceiverToShipCorrectionsBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.m_HeadingTransceiverToShipCorrectionsBox.MaxValue = 180D;
			this.m_HeadingTransceiverToShipCorrectionsBox.MinValue = -180D;
			this.m_HeadingTransceiverToShipCorrectionsBox.Name = "m_HeadingTransceiverToShipCorrectionsBox";
			this.m_HeadingTransceiverToShipCorrectionsBox.ReadOnly = false;
			this.m_HeadingTransceiverToShipCorrectionsBox.Size = new System.Drawing.Size(208, 26);
			this.m_HeadingTransceiverToShipCorrectionsBox.TabIndex = 1;
			this.m_HeadingTransceiverToShipCorrectionsBox.UserModified = false;
			this.m_HeadingTransceiverToShipCorrectionsBox.Valid = false;
			// 
			// m_PitchRollTransceiverToShipCorrectionsBox
			// 
			this.m_PitchRollTransceiverToShipCorrectionsBox.AutoSize = true;
			this.m_PitchRollTransceiverToShipCorrectionsBox.BackColor = System.Drawing.Color.Black;
			this.m_PitchRollTransceiverToShipCorrectionsBox.DecimalPlaces = 3u;
			this.m_PitchRollTransceiverToShipCorrectionsBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_PitchRollTransceiverToShipCorrectionsBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
			this.m_PitchRollTransceiverToShipCorrectionsBox.HighlightForeColor = System.Drawing.Color.Black;
			this.m_PitchRollTransceiverToShipCorrectionsBox.HighlightOnUserModify = true;
			this.m_PitchRollTransceiverToShipCorrectionsBox.Location = new System.Drawing.Point(2, 22);
			this.m_PitchRollTransceiverToShipCorrectionsBox.Margin = new System.Windows.Forms.Padding(5);
			this.m_PitchRollTransceiverToShipCorrectionsBox.MaxValue = 180D;
			this.m_PitchRollTransceiverToShipCorrectionsBox.MinValue = -180D;
			this.m_PitchRollTransceiverToShipCorrectionsBox.Name = "m_PitchRollTransceiverToShipCorrectionsBox";
			this.m_PitchRollTransceiverToShipCorrectionsBox.Pitch = double.NaN;
			this.m_PitchRollTransceiverToShipCorrectionsBox.PitchLabel = "Roll";
			this.m_PitchRollTransceiverToShipCorrectionsBox.PitchReadOnly = false;
			this.m_PitchRollTransceiverToShipCorrectionsBox.PitchValid = false;
			this.m_PitchRollTransceiverToShipCorrectionsBox.ReadOnly = false;
			this.m_PitchRollTransceiverToShipCorrectionsBox.Roll = double.NaN;
			this.m_PitchRollTransceiverToShipCorrectionsBox.RollLabel = "Pitch";
			this.m_PitchRollTransceiverToShipCorrectionsBox.RollReadOnly = false;
			this.m_PitchRollTransceiverToShipCorrectionsBox.RollValid = false;
			this.m_PitchRollTransceiverToShipCorrectionsBox.Size = new System.Drawing.Size(208, 62);
			this.m_PitchRollTransceiverToShipCorrectionsBox.TabIndex = 0;
			this.m_PitchRollTransceiverToShipCorrectionsBox.UserModified = false;
			this.m_PitchRollTransceiverToShipCorrectionsBox.Valid = false;
			// 
			// standardGroupBox2
			// 
			this.standardGroupBox2.BackColor = System.Drawing.Color.Black;
			this.standardGroupBox2.Controls.Add(this.m_PitchRollFactoryCorrectionsBox);
			this.standardGroupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.standardGroupBox2.ForeColor = System.Drawing.Color.SteelBlue;
			this.standardGroupBox2.Location = new System.Drawing.Point(3, 147);
			this.standardGroupBox2.Name = "standardGroupBox2";
			this.standardGroupBox2.Size = new System.Drawing.Size(218, 102);
			this.standardGroupBox2.TabIndex = 2;
			this.standardGroupBox2.TabStop = false;
			this.standardGroupBox2.Text = "Factory Correction";
			// 
			// m_PitchRollFactoryCorrectionsBox
			// 
			this.m_PitchRollFactoryCorrectionsBox.AutoSize = true;
			this.m_PitchRollFactoryCorrectionsBox.BackColor = System.Drawing.Color.Black;
			this.m_PitchRollFactoryCorrectionsBox.DecimalPlaces = 3u;
			this.m_PitchRollFactoryCorrectionsBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_PitchRollFactoryCorrectionsBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
			this.m_PitchRollFactoryCorrectionsBox.HighlightForeColor = System.Drawing.Color.Black;
			this.m_PitchRollFactoryCorrectionsBox.HighlightOnUserModify = true;
			this.m_PitchRollFactoryCorrectionsBox.Location = new System.Drawing.Point(2, 22);
			this.m_PitchRollFactoryCorrectionsBox.Margin = new System.Windows.Forms.Padding(5);
			this.m_PitchRollFactoryCorrectionsBox.MaxValue = 180D;
			this.m_PitchRollFactoryCorrectionsBox.MinValue = -180D;
			this.m_PitchRollFactoryCorrectionsBox.Name = "m_PitchRollFactoryCorrectionsBox";
			this.m_PitchRollFactoryCorrectionsBox.Pitch = double.NaN;
			this.m_PitchRollFactoryCorrectionsBox.PitchLabel = "Roll";
			this.m_PitchRollFactoryCorrectionsBox.PitchReadOnly = false;
			this.m_PitchRollFactoryCorrectionsBox.PitchValid = false;
			this.m_PitchRollFactoryCorrectionsBox.ReadOnly = false;
			this.m_PitchRollFactoryCorrectionsBox.Roll = double.NaN;
			this.m_PitchRollFactoryCorrectionsBox.RollLabel = "Pitch";
			this.m_PitchRollFactoryCorrectionsBox.RollReadOnly = false;
			this.m_PitchRollFactoryCorrectionsBox.RollValid = false;
			this.m_PitchRollFactoryCorrectionsBox.Size = new System.Drawing.Size(208, 62);
			this.m_PitchRollFactoryCorrectionsBox.TabIndex = 0;
			this.m_PitchRollFactoryCorrectionsBox.UserModified = false;
			this.m_PitchRollFactoryCorrectionsBox.Valid = false;
			// 
			// TransceiverPropertyCorrections
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.standardGroupBox1);
			this.Controls.Add(this.standardGroupBox2);
			this.Name = "TransceiverPropertyCorrections";
			this.Size = new System.Drawing.Size(430, 400);
			this.standardGroupBox1.ResumeLayout(false);
			this.standardGroupBox1.PerformLayout();
			this.standardGroupBox2.ResumeLayout(false);
			this.standardGroupBox2.PerformLayout();
			this.ResumeLayout(false);
			}
		#endregion Component Designer generated code
		}
	}
