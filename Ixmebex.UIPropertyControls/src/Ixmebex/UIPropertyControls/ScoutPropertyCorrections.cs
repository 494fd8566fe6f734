/*
 * Shows and edits the magnetic heading offset held by an AHRS device and a transceiver, and opens
 * a dialog for their installation offsets. When the device manager reports an AHRS property
 * change, the heading box is refreshed from a copy of that device's properties. Applying changes
 * sends the box heading to the AHRS only after the operator confirms, then sends the same heading
 * to the transceiver unless the operator refused. The offsets dialog is filled from the two
 * reference frames, inverting orientations between the vessel-to-device and device-to-vessel
 * directions. On OK the dialog values go back to the frames and to the transceiver, and each
 * change is logged.
 */
using Ixmebex.UID;
using Ixmebex.UIControls;
using System.ComponentModel;
using System;
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.NReferenceFrame;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Helpers;

using DeviceInterfaces;

using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceInterfaces;


namespace Ixmebex.UIPropertyControls
{
public class ScoutPropertyCorrections : PropertyBase
{
	/// <summary>
	/// InitializeComponent runs first so the controls exist before the day/night colour call.
	/// </summary>
	public ScoutPropertyCorrections()
	{
		//
		// This call is required by the Windows Form Designer.
		//
		InitializeComponent();
		
		// enable day/night colors
		SettingDayTimeColorsChanged();	

	}

	/// <summary>
	/// Only updates for an AHRS UID touch the box; other device types are ignored. Any exception is
	/// logged and swallowed, so a failed refresh leaves the previous heading on screen.
	/// </summary>
	public override void UpdateUIAfterDevicePropertyChanged(Ixmebex.DeviceManager.Interface.DevicePropertyUpdateEventArgs args)
	{
		try
		{
			if (args != null )
			{
				if (args.UpdatedDeviceUID is ScoutAHRSDeviceUID)
				{
					IDevice el = PropertyContainer.LookupDevice(args.UpdatedDeviceUID);

					if (el != null)
					{
						ScoutAhrsProperties prop = el.GetPropertiesCopy() as ScoutAhrsProperties;

						if (prop != null)
						{
							MagneticHeadingBox.Heading = prop.MagneticHeadingOffset;
						}
					}
				}
			}
		}
		catch (Exception e)
		{
			WindowsEvent.Log(e);
		}
	}

	/// <summary>
	/// Returns true on every path, including when the operator refuses the heading change.
	/// </summary>
	public override bool ApplyChangedUISettings(bool bDontApplyToPhysicalDevice)
	{
		DeviceUID ahrsUid = (DeviceUID)GetUIDFromType(typeof(ScoutAHRSDeviceUID));
		DeviceUID transceiverUid = (DeviceUID)GetUIDFromType(typeof(TransceiverDeviceUID));
        bool bUpdateCanceled = false;

        if (ahrsUid != null)
        {
            // A fresh default property object is built for the AHRS UID, and only its heading
            // offset is set before it goes to the property controller.
            ScoutAhrsProperties h = PropertyFactory.CreateDefaultProperties<ScoutAhrsProperties>(ahrsUid);

            if (h != null && MagneticHeadingBox.UserModified)
            {
                // The warning appears only when the operator edited the box; an unedited box skips
                // the AHRS entirely.
                if(DialogResult.Yes == UIControls.MessageForm.ShowDialog("Verifying the USBL alignment is recommended after changing heading offset\r\nDo you want to continue with this change?", MessageBoxButtons.YesNo, false, FormStartPosition.CenterScreen))
                {
                    h.MagneticHeadingOffset = MagneticHeadingBox.Heading;
                    m_DeviceProvider.GetPropertyController().UpdateDeviceProperties(h);
                    m_UserTransactionLog.LogUserTransaction("Change Internal AHRS offset", "Magnetic Heading Offset", MagneticHeadingBox.Heading.ToString());
                }
                else
                {
                    // Refusing reverts the box and sets bUpdateCanceled, so the transceiver block
                    // below is skipped and neither device receives the rejected value.
                    MagneticHeadingBox.UndoModification();
                    bUpdateCanceled = true;
                }
            }
        }

        // Unlike the AHRS path, this runs even when the box was not edited, so the transceiver
        // receives the current box heading on every apply. Only an edit is logged.
        if (transceiverUid != null && !bUpdateCanceled)
        {
            HPTTransceiverProperties h = PropertyFactory.CreateDefaultProperties<HPTTransceiverProperties>(transceiverUid);

            if (h != null)
            {
                h.MagneticHeadingOffset = MagneticHeadingBox.Heading;
                m_DeviceProvider.GetPropertyController().UpdateDeviceProperties(h);
                if (MagneticHeadingBox.UserModified) m_UserTransactionLog.LogUserTransaction("Change HPT3000 Offset", "Magnetic Heading Offset", MagneticHeadingBox.Heading.ToString());
            }

        }

        return true;
	}


	/// <summary>
	/// Collects the AHRS lever arm and both orientations into the dialog. A missing frame, device
	/// or orientation sets bFailed and aborts before the dialog is shown.
	/// </summary>
	private void m_AHRSInstallationOffsetsButton_Click(object sender, EventArgs e)
	{
		ScoutOffsetsForm f = new ScoutOffsetsForm();

		DeviceUID ahrsUid = (DeviceUID)GetUIDFromType(typeof(ScoutAHRSDeviceUID));
		DeviceUID transceiverUid = (DeviceUID)GetUIDFromType(typeof(TransceiverDeviceUID));

	
		ITransceiver trans = PropertyContainer.LookupDevice(transceiverUid) as ITransceiver;
		IDevice ahrsDevice = PropertyContainer.LookupDevice(ahrsUid);
		IReferenceFrame ahrsReferenceFrame = PropertyContainer.LookupReferenceFrame(ahrsUid);
		IReferenceFrame transceiverReferenceFrame = PropertyContainer.LookupReferenceFrame(transceiverUid);
		PropertyContainer.LookupDeviceProperties(ahrsUid);
        
		bool bFailed = false;

		if (ahrsReferenceFrame != null)
		{
			Ixmebex.Generic.DataTypes.Primitives.IPositionXYZ vesselToAhrsDistance = ahrsReferenceFrame.GetDistanceFromParent();
			f.VesselToTcvrStarboard = vesselToAhrsDistance.X;
			f.VesselToTcvrForward = vesselToAhrsDistance.Y;
			f.VesselToTcvrDown = -vesselToAhrsDistance.Z;

		}
		else
		{
            bFailed = true;
		}

		if ((ahrsReferenceFrame != null) && (transceiverReferenceFrame != null) && (ahrsDevice != null))
		{
			Ixmebex.Generic.DataTypes.Primitives.IPitchRollHeading vesselToAhrsOrientation = ahrsReferenceFrame.GetOrientation();

			if (vesselToAhrsOrientation != null)
			{
				// Whatever the property names say, the dialog's AHRS fields receive the inverted,
				// AHRS-to-vessel orientation. The OK path inverts those values again before
				// storing them.
				Ixmebex.Generic.DataTypes.Primitives.PitchRollHeading ahrsToVesselOrientation =
					TransformationHomogeneous.InvertOrientation(vesselToAhrsOrientation);
				f.VesselToAHRSPitch = ahrsToVesselOrientation.Pitch;
				f.VesselToAHRSRoll = ahrsToVesselOrientation.Roll;
				f.VesselToAHRSHeading = ahrsToVesselOrientation.Heading;

				Ixmebex.Generic.DataTypes.Primitives.IPitchRollHeading vesselToTcvrOrientation = transceiverReferenceFrame.GetOrientation();
				if (vesselToTcvrOrientation != null)
				{
					Ixmebex.Generic.DataTypes.Primitives.PitchRollHeading tcvrToVesselOrientation =
						TransformationHomogeneous.InvertOrientation(vesselToTcvrOrientation);
					// The transceiver fields show the helper's combination of both inverted
					// orientations, not the raw transceiver frame.
					Ixmebex.Generic.DataTypes.Primitives.IPitchRollHeading tcvrToAhrsOrientation =
						ReferenceFrameHelpers.CalculateTcvrToVesselOrientation(ahrsToVesselOrientation, tcvrToVesselOrientation);
					f.TcvrToVesselPitch = tcvrToAhrsOrientation.Pitch;
					f.TcvrToVesselRoll = tcvrToAhrsOrientation.Roll;
					f.TcvrToVesselHeading = tcvrToAhrsOrientation.Heading;
				}
				else
				{
					bFailed = true;
				}
			}
			else
			{
				bFailed = true;
			}

		}
		else
		{
			bFailed = true;
		}


		if (bFailed)
		{
			WindowsEvent.Log("Failed to open the AHRS Offsets form");
			f.Dispose();
			return;
		}


		// The title is the transceiver frame name plus a suffix that depends on the product type.
		f.Text = transceiverReferenceFrame.GetName();
        if (ProductSettings.IsRanger2MiniOrMicro())
        {
            f.Text += " Magnetic Compass Offsets";
        }
        else
        {
            f.Text += " Scout AHRS Offsets";
        }

		// The helper fills these through ref. They are computed twice from the same dialog values,
		// once for the frame and once for the transceiver command.
		double xx = 0, yy = 0, zz = 0;

		if (f.ShowDialog() == DialogResult.OK)
		{
			if (transceiverReferenceFrame != null)
			{
				// Turns the dialog values back into a transceiver orientation. It is inverted
				// before SetOrientation, undoing the inversion applied when the dialog was filled.
				ReferenceFrameHelpers.CalculateLodestarToTcvrOrientation(f.TcvrToVesselPitch, f.TcvrToVesselRoll, f.TcvrToVesselHeading,
					f.VesselToAHRSPitch, f.VesselToAHRSRoll, f.VesselToAHRSHeading, out xx, out yy, out zz);

				Ixmebex.Generic.DataTypes.Primitives.IPitchRollHeading tcvrToVesselOrientation =
					TransformationHomogeneous.InvertOrientation(new Ixmebex.Generic.DataTypes.Primitives.PitchRollHeading(xx, yy, zz));
				transceiverReferenceFrame.SetOrientation(tcvrToVesselOrientation);



				string val = "P=" + tcvrToVesselOrientation.Pitch + " R=" + tcvrToVesselOrientation.Roll + " H=" + tcvrToVesselOrientation.Heading;
                 m_UserTransactionLog.LogUserTransaction(transceiverReferenceFrame.GetName(), "TransceiverToVessel Orientation Change", val);
			}

			if (ahrsReferenceFrame != null)
			{
				Ixmebex.Generic.DataTypes.Primitives.IPitchRollHeading ahrsToVesselOrientation =
					new Ixmebex.Generic.DataTypes.Primitives.PitchRollHeading(f.VesselToAHRSPitch, f.VesselToAHRSRoll, f.VesselToAHRSHeading);
                    // Inverting again makes the AHRS frame hold the vessel-to-AHRS direction it
                    // was read in.
                    ahrsToVesselOrientation =TransformationHomogeneous.InvertOrientation(ahrsToVesselOrientation);

				ahrsReferenceFrame.SetOrientation(ahrsToVesselOrientation);
				string val = "P=" + f.VesselToAHRSPitch + " R=" + f.VesselToAHRSRoll + " H=" + f.VesselToAHRSHeading;
                m_UserTransactionLog.LogUserTransaction(ahrsDevice.Name, "AHRSToVessel Orientation Change", val);
			}

			if ( trans != null )
			{
				ReferenceFrameHelpers.CalculateLodestarToTcvrOrientation(f.TcvrToVesselPitch, f.TcvrToVesselRoll, f.TcvrToVesselHeading,
					f.VesselToAHRSPitch, f.VesselToAHRSRoll, f.VesselToAHRSHeading, out xx, out yy, out zz);
				// The device receives the helper result without the inversion applied to the
				// frame. On a false result only a message is shown, and the frame changes already
				// made stay in place.
				bool bResult = trans.SetTransceiverOffsets(new Ixmebex.Generic.DataTypes.Primitives.PitchRollHeading(xx, yy, zz));

				if (!bResult)
				{
					UIControls.MessageForm.ShowDialog("Transceiver offset command failed.\r\n The new offset values have not been persisted in the transceiver", MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
				}

			}

			if (ahrsReferenceFrame != null)
			{
				// Down is negated back to frame Z, and the log records Z, not Down.
				ahrsReferenceFrame.SetDistanceFromParent(f.VesselToTcvrStarboard, f.VesselToTcvrForward, -f.VesselToTcvrDown);
				string val = "X=" + f.VesselToTcvrStarboard + " Y=" + f.VesselToTcvrForward + " Z=" + -f.VesselToTcvrDown;
				m_UserTransactionLog.LogUserTransaction(ahrsReferenceFrame.GetName(), "AHRSFromVessel XYZ Change", val);
			}
		}
		// The dialog is disposed whether it was accepted or cancelled, and any exception from
		// Dispose is discarded.
		try
		{
			f.Dispose();
		}
		catch
		{
		}
	}
	#region Component Designer generated code
	
	//Required by the Windows Form Designer
	private System.ComponentModel.IContainer components;
	
	/// <summary>
	/// The designer container is released only on an explicit dispose, not from a finalizer.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (! (components == null))
			{
				components.Dispose();
			}
		}
		base.Dispose(disposing);
	}


	private Ixmebex.UIControls.StandardButton m_AHRSInstallationOffsetsButton;
	/// <summary>
	/// The designer starts this box at NaN with a range of ±359.9999999999 and three decimals. Its
	/// UserModified flag drives both the confirmation prompt and the logging in
	/// ApplyChangedUISettings.
	/// </summary>
	private Ixmebex.UIControls.HeadingBox MagneticHeadingBox;
	private Ixmebex.UIControls.StandardGroupBox standardGroupBox1;

	//NOTE: The following procedure is required by the Windows Form Designer
	//It can be modified using the Windows Form Designer.  
	//Do not modify it using the code editor.
	private void InitializeComponent()
	{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScoutPropertyCorrections));
            this.standardGroupBox1 = new Ixmebex.UIControls.StandardGroupBox();
            this.MagneticHeadingBox = new Ixmebex.UIControls.HeadingBox();
            this.m_AHRSInstallationOffsetsButton = new Ixmebex.UIControls.StandardButton();
            this.standardGroupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // standardGroupBox1
            // 
            this.standardGroupBox1.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox1.Controls.Add(this.MagneticHeadingBox);
            this.standardGroupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox1.Location = new System.Drawing.Point(7, 89);
            this.standardGroupBox1.Name = "standardGroupBox1";
            this.standardGroupBox1.Size = new System.Drawing.Size(193, 63);
            this.standardGroupBox1.TabIndex = 8;
            this.standardGroupBox1.TabStop = false;
            this.standardGroupBox1.Text = "Magnetic Offset";
            // 
            // MagneticHeadingBox
            // 
            this.MagneticHeadingBox.AutoSize = true;
            this.MagneticHeadingBox.BackColor = System.Drawing.Color.Black;
            this.MagneticHeadingBox.DecimalPlaces = ((uint)(3u));
            this.MagneticHeadingBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MagneticHeadingBox.Heading = double.NaN;
            this.MagneticHeadingBox.HeadingLabel = "Heading";
            this.MagneticHeadingBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.MagneticHeadingBox.HighlightForeColor = System.Drawing.Color.Black;
            this.MagneticHeadingBox.HighlightOnUserModify = true;
            this.MagneticHeadingBox.Location = new System.Drawing.Point(7, 22);
            this.MagneticHeadingBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.MagneticHeadingBox.MaxValue = 359.9999999999D;
            this.MagneticHeadingBox.MinValue = -359.9999999999D;
            this.MagneticHeadingBox.Name = "MagneticHeadingBox";
            this.MagneticHeadingBox.ReadOnly = false;
            this.MagneticHeadingBox.Size = new System.Drawing.Size(179, 26);
            this.MagneticHeadingBox.TabIndex = 7;
            this.MagneticHeadingBox.UserModified = false;
            this.MagneticHeadingBox.Valid = false;
            // 
            // m_AHRSInstallationOffsetsButton
            // 
            this.m_AHRSInstallationOffsetsButton.BackColor = System.Drawing.Color.Transparent;
            this.m_AHRSInstallationOffsetsButton.BorderWidth = 2;
            this.m_AHRSInstallationOffsetsButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_AHRSInstallationOffsetsButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_AHRSInstallationOffsetsButton.Checked = false;
            this.m_AHRSInstallationOffsetsButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_AHRSInstallationOffsetsButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_AHRSInstallationOffsetsButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_AHRSInstallationOffsetsButton.HideImageWhenDisabled = false;
            this.m_AHRSInstallationOffsetsButton.HorizontalImageOverlapWithText = 0;
            this.m_AHRSInstallationOffsetsButton.Image = ((System.Drawing.Image)(resources.GetObject("m_AHRSInstallationOffsetsButton.Image")));
            this.m_AHRSInstallationOffsetsButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_AHRSInstallationOffsetsButton.InsideBorderMargin = 2;
            this.m_AHRSInstallationOffsetsButton.Label = "Installation Offsets...";
            this.m_AHRSInstallationOffsetsButton.Location = new System.Drawing.Point(7, 7);
            this.m_AHRSInstallationOffsetsButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_AHRSInstallationOffsetsButton.Name = "m_AHRSInstallationOffsetsButton";
            this.m_AHRSInstallationOffsetsButton.PressShift = 2;
            this.m_AHRSInstallationOffsetsButton.Size = new System.Drawing.Size(193, 69);
            this.m_AHRSInstallationOffsetsButton.TabIndex = 5;
            this.m_AHRSInstallationOffsetsButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_AHRSInstallationOffsetsButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_AHRSInstallationOffsetsButton.Toggle = false;
            this.m_AHRSInstallationOffsetsButton.UseButtonPressedBorderColour = true;
            this.m_AHRSInstallationOffsetsButton.VerticalTextShift = 0;
            this.m_AHRSInstallationOffsetsButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_AHRSInstallationOffsetsButton_Click);
            // 
            // ScoutPropertyCorrections
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.standardGroupBox1);
            this.Controls.Add(this.m_AHRSInstallationOffsetsButton);
            this.Name = "ScoutPropertyCorrections";
            this.standardGroupBox1.ResumeLayout(false);
            this.standardGroupBox1.PerformLayout();
            this.ResumeLayout(false);

	}
	#endregion

}

}
