// This class handles the backend functionality of the CASIUS Tool.  It interacts with the ILogger and
// IDeviceProvider interfaces, as well as the UID and LoggableData resource files.

using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Drawing;
using System.Security.AccessControl;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Threading;
using System.IO;
using System.Globalization;
using System.Text.RegularExpressions;

using Ixmebex.UIControls;
using Ixmebex.UI;
using Ixmebex.Helpers;
using Ixmebex.NLogger;
using Ixmebex.NLogger.Helper;
using Ixmebex.SystemManager;
using Ixmebex.EventModel;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Time;
using Ixmebex.UID;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.INS.Interface;
using Ixmebex.Casius;
using Ixmebex.NTracker;
using Ixmebex.NReferenceFrame;
using Ixmebex.TrackerObservations;
using CASIUS6;

namespace Ixmebex.UITools
{
    public partial class CASIUS_MainForm : BaseForm
    {
        /// <summary>
        /// Phase one makes sure the folder of the chosen output file exists. It copies the five
        /// device selections and the leg table into fields that later phases read, and creates the
        /// export object. On success it raises ExportPhaseCompleteEvent, which Subscribe wires to
        /// ExportPhaseCompleteEventHandler to move the chain on. On any exception the phase counter
        /// returns to 0, the form is shown again and the event is not raised, so the chain stops
        /// there. Phases two to five follow this same pattern.
        /// </summary>
        private void ExportPhase1()
        {
            try
            {
                // Make sure that the output directory exists
                string sPath = Path.GetDirectoryName(this.m_OutputDirectoryTextBox.Text);
                // Path.GetDirectoryName drops the file name, so for an output of Survey\job.cas
                // only the Survey folder is created. The new directory gets whatever access rules
                // SystemSecurity.SetUserDirectorySecurity puts into the DirectorySecurity object.
                if (!Directory.Exists(sPath))
                {
                    DirectorySecurity dirSecurity = new DirectorySecurity();
                    SystemSecurity.SetUserDirectorySecurity(dirSecurity);
                    Directory.CreateDirectory(sPath, dirSecurity);
                }

                // The UIDs are read once here and stored in fields; the verify and generate phases
                // use these fields and do not read the combos again. The as cast gives null when a
                // selection's UID is not a DeviceUID.
                m_TcvrUID = m_TransceiverCombo.SelectedItem.GetUID() as DeviceUID;
                m_BeaconUID = m_BeaconCombo.SelectedItem.GetUID() as DeviceUID;
                m_GpsUID = m_GPSCombo.SelectedItem.GetUID() as DeviceUID;
                m_HeadingUID = m_HeadingCombo.SelectedItem.GetUID() as DeviceUID;
                m_AttitudeUID = m_AttitudeCombo.SelectedItem.GetUID() as DeviceUID;
                m_FromToPairs = new List<IFromToDateTime>();
                // Rows 1 to RowCount - 2 are read as legs, so row 0 and the last row are skipped.
                // With RowCount 5 the loop reads rows 1, 2 and 3. Each leg keeps its Use check
                // state, so unchecked legs are still passed on with Use false. Each From/To box
                // Tag must hold a CommonTime, or the cast throws and the chain stops in the catch.
                for (int i = 1; i <= m_CollectedDataLegsTable.RowCount - 2; ++i)
                {
                    FromToDateTimeRowInfo rowInfo = GetFromToDateTimeRowControls(i);
                    CommonTime fromTime = (CommonTime)rowInfo.FromTextBox.Tag;
                    CommonTime toTime = (CommonTime)rowInfo.ToTextBox.Tag;
                    FromToDateTime ft = new FromToDateTime(rowInfo.UseCheckBox.Checked, fromTime, toTime, String.Empty);
                    m_FromToPairs.Add(ft);
                }
              
                // Create our interface to the CASIUS stuff...
                m_Export = new CasiusExport();
                // Initialize must run before VerifyDevicesInEachLeg and GenerateCasiusXMLFile,
                // which phases two and four call on this same instance.
                m_Export.Initialize(m_LoggerInterface, m_TrackerInterface, m_DeviceProvider, m_EventManager, m_TimeProvider);

                // ... and trigger the CASIUS Export calulations
                ExportPhaseCompleteEvent();
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "CASIUS export failed", 82008);
                m_ExportPhase = 0;
                this.Show();
            }
        }

        /// <summary>
        /// Phase two asks the export object whether the selected transceiver, beacon, GPS, heading
        /// and attitude devices appear in every leg. The verdict and any message it returns are
        /// stored for phase three rather than acted on here.
        /// </summary>
        private void ExportPhase2()
        {
            try
            {
                // The out parameter always overwrites the message. Clearing it first still means a
                // text from an earlier export cannot survive if the call throws before returning.
                m_sErrorMsg = string.Empty;
                m_bAllDeviceAvailable = m_Export.VerifyDevicesInEachLeg(m_TcvrUID, m_BeaconUID, m_GpsUID,
                                                                        m_HeadingUID, m_AttitudeUID,
                                                                        m_FromToPairs,
                                                                        out m_sErrorMsg);
                // and then trigger the next phase of the CASIUS Export calulations
                ExportPhaseCompleteEvent();
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "CASIUS export failed", 82009);
                m_ExportPhase = 0;
                FormHelper.BeginInvoke(this, new MethodInvoker(this.Show));
            }
        }

        private void ExportPhase3()
        {
            try
            {
                // The export flag starts from the verification result, so when every device was
                // found it stays true and no dialog is shown.
                m_bExportTheCasiusData = m_bAllDeviceAvailable;
                if (m_bAllDeviceAvailable == false)
                {
                    // The built-in explanation is used only when the verification gave no text of
                    // its own. Otherwise the returned message is kept as the body.
                    if (m_sErrorMsg == "")
                    {
                        m_sErrorMsg =
                            "The selected devices were not found to be used, in all of the used CASIUS" +
                            System.Environment.NewLine
                            + "Legs.  This may be due to job changes, with devices being removed/recreated/" +
                            System.Environment.NewLine
                            + "added during or post the data collection." + System.Environment.NewLine +
                            System.Environment.NewLine
                            + "Selecting 'No' will cancel the export. You can then either recollect the" +
                            System.Environment.NewLine
                            + "data, without changing the job, or contact support@vendor.example.";
                    }
                    // The Yes/No guidance is appended whichever body was chosen, so the dialog
                    // always ends with it.
                    m_sErrorMsg = m_sErrorMsg + System.Environment.NewLine + System.Environment.NewLine
                                  +
                                  "Select 'Yes' will continue the export, but then check the CASIUS results" +
                                  System.Environment.NewLine
                                  + "carefully as the integrity of the data cannot be verified.";
                    if (MessageForm.ShowDialog(m_sErrorMsg, MessageBoxButtons.YesNo, false,
                                               System.Windows.Forms.FormStartPosition.CenterScreen, new System.Drawing.Point(),
                                               new System.Drawing.Size()) == System.Windows.Forms.DialogResult.Yes)
                    {
                        // Only an explicit Yes turns the export on when devices were missing.
                        m_bExportTheCasiusData = true;
                    }
                    else
                    {
                        // Answering No leaves m_bExportTheCasiusData false, so phase four writes
                        // nothing. It also clears m_bCasiusDataExported, so phase five opens no
                        // processing tool.
                        m_bCasiusDataExported = false;
                    }
                }

                // trigger the next phase of the CASIUS Export calulations
                ExportPhaseCompleteEvent();
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "CASIUS export failed", 82010);
                m_ExportPhase = 0;
                this.Show();
            }
        }

        private void ExportPhase4()
        {
            try
            {
                if (m_bExportTheCasiusData)
                {
                    // Stores the display distance units in effect as the files are written; a
                    // later change to DisplayUnits does not alter this field.
                    m_DistanceUnitsUsedDuringCASIUSExport = DisplayUnits.CurrentDistanceUnits;
                    // Writes the file at the output path exactly as entered, then writes a second
                    // file for the CASIUS6 tool. m_bCasiusDataExported is set only after both
                    // writes return. A throw from either write skips the flag, resets the phase
                    // and ends the chain.
                    m_Export.GenerateCasiusXMLFile(
                        m_OutputDirectoryTextBox.Text, m_TcvrUID, m_BeaconUID,
                        m_GpsUID, m_HeadingUID, m_AttitudeUID, m_FromToPairs);

                    // here we can generate the second export file, used by the CASIUS6 tool
                    string sFile = m_OutputDirectoryTextBox.Text.ToUpper().Replace(".CAS", ".CAS2");
                    // The second file name is the whole path upper-cased with .CAS replaced by
                    // .CAS2, so job1.cas becomes JOB1.CAS2. Phase five rebuilds the name with the
                    // same expression, so both expressions must stay identical or the tool opens a
                    // different file.
                    CasiusExport2.GenerateCasiusXMLFile(m_LoggerInterface, m_TrackerInterface, m_DeviceProvider,
                                                        sFile,
                                                        m_TcvrUID, m_BeaconUID, m_GpsUID, m_HeadingUID, m_AttitudeUID,
                                                        m_FromToPairs);

                    m_bCasiusDataExported = true;
                }

                // trigger the next phase of the CASIUS Export calulations
                ExportPhaseCompleteEvent();
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "CASIUS export failed", 82011);
                m_ExportPhase = 0;
                FormHelper.BeginInvoke(this, new MethodInvoker(this.Show));
            }
        }






        /// <summary>
        /// Makes a WPF window owned by a Windows Forms form by giving WindowInteropHelper.Owner the
        /// form's Win32 handle. The window then stays above its owner and is minimized and closed
        /// with it. Reading Handle creates the form's window handle if it does not exist yet.
        /// </summary>
        public static void SetWindowOwnerToForm(Form ownerForm, Window window)
        {
            System.Windows.Interop.WindowInteropHelper windowInteropHelper = new System.Windows.Interop.WindowInteropHelper(window);
            windowInteropHelper.Owner = ownerForm.Handle;
        }

        /// <summary>
        /// Phase five hides this form and, if data was exported, opens a processing tool without
        /// blocking. When m_CasiusVersion is 6 it opens the WPF CASIUS6.MainWindow on the .CAS2
        /// file; for any other value it opens the Windows Forms processing form on the .cas path.
        /// Neither branch shows this form again. The matching close handler below does that, or the
        /// catch does on failure. The chain continues at once without waiting for the tool to
        /// close.
        /// </summary>
        private void ExportPhase5()
        {
            try
            {
                this.Hide();

                // This flag is set by phase four when both files were written and cleared by phase
                // three when the user answers No.
                if (m_bCasiusDataExported)
                {
                    if(m_CasiusVersion == 6)
                    {
                        // here we can generate the second input filename
                        string sFile = m_OutputDirectoryTextBox.Text.ToUpper().Replace(".CAS", ".CAS2");

                        // and then pass that into the CASIUS6 tool to process the data in that file.
                        // Setting ShowWindow to True means that the Tool's window will be shown before we start processing.
                        // If it is set to False, the window will show after processing is complete.
                        // the latter mode is used by the DeNovoSpecific CasiusTool interface/tool
                        m_Casius6ProcessingForm = new CASIUS6.MainWindow(true);

                        UpdateProcessButtonState();

                        // warning: Event subscriptions will be lost if this process is run again while the first is still
                        //   displaying the tool. The existing process would then try to access a disposed Window.
                        m_Casius6ProcessingForm.Closed += this.Casius6ProcessingForm_OnClosedHandler;
                        // Ownership goes to this form's Owner, not to this form, which was hidden
                        // above.
                        SetWindowOwnerToForm(this.Owner, m_Casius6ProcessingForm);
                        // EnableModelessKeyboardInterop lets a modeless WPF window opened from a
                        // Windows Forms message loop receive keyboard input, such as typing and
                        // tab navigation.
                        ElementHost.EnableModelessKeyboardInterop(m_Casius6ProcessingForm);
                        m_Casius6ProcessingForm.Show();
                        // LoadCASIUSFile gets the same upper-cased .CAS2 path that phase four
                        // wrote.
                        m_Casius6ProcessingForm.LoadCASIUSFile(sFile);
                    }
                    else
                    {
                        // The Windows Forms tool receives the output path unchanged, including its
                        // original letter case.
                        m_CasiusProcessingForm = new global::CASIUS.MainForm(this.m_OutputDirectoryTextBox.Text);

                        UpdateProcessButtonState();

                        // The closed handler reads this form's ReturnCode and applies the results,
                        // so the field must still point at this instance when the form closes.
                        m_CasiusProcessingForm.FormClosed += new FormClosedEventHandler(CasiusProcessingForm_FormClosedHandler);
                        m_CasiusProcessingForm.Owner = this.Owner;
                        m_CasiusProcessingForm.Show();
                    }
                }

                // trigger the next phase of the CASIUS Export calulations
                ExportPhaseCompleteEvent();
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "CASIUS export failed", 82012);
                m_ExportPhase = 0;
                this.Show();
            }
        }

        /// <summary>
        /// Runs when the CASIUS6 window closes. It shows this form again, then imports only if the
        /// tool returned 1 and IsImportAllowed agrees. The result file is read, and each
        /// Transceiver element that maps to a reference frame and has all six values gets its
        /// orientation replaced. Its transceiver device's offsets are also updated when its parent
        /// is not the top-level frame. The buttons are re-enabled on every path.
        /// </summary>
        private void Casius6ProcessingForm_OnClosedHandler(object sender, EventArgs eventArgs)
        {
            this.Show();
            try
            {
                // ReturnCode is tested first, so the master/slave prompt in IsImportAllowed
                // appears only when the tool reported 1.
                if ((m_Casius6ProcessingForm.ReturnCode == 1) && IsImportAllowed())
                {
                    // Export File is the same only with .CRS instead of .CAS
                    string sFile = m_OutputDirectoryTextBox.Text;
                    // The result name swaps .cas in any letter case for .crs2, so survey.cas
                    // becomes survey.crs2.
                    sFile = Regex.Replace(sFile, @"\.cas", ".crs2", RegexOptions.IgnoreCase);

                    XmlDocument doc = new XmlDocument();
                    // A load or parse error is logged under its own event id and ends the loop.
                    // Orientations already set for earlier Transceiver elements stay in place.
                    try
                    {
                        doc.Load(sFile);
                        XmlNodeList nodeList = doc.DocumentElement.GetElementsByTagName("Transceiver");

                        foreach (XmlNode node in nodeList)
                        {
                            XmlElement element = node as XmlElement;
                            if (element != null)
                            {
                                // 0L is the default given for the UID element. A UID that has no
                                // reference frame is skipped without any message.
                                TransceiverDeviceUID tcvrUID = new TransceiverDeviceUID(XMLHelper.LoadElement(element, "UID", 0L));
                                IReferenceFrame TransceiverReferenceFrame = m_ReferenceFrameManager.GetReferenceFrame(tcvrUID);
                                if (TransceiverReferenceFrame != null)
                                {
                                    double Pitch = XMLHelper.LoadElement(element, "Pitch", Double.NaN);
                                    double Roll = XMLHelper.LoadElement(element, "Roll", Double.NaN);
                                    double Heading = XMLHelper.LoadElement(element, "Heading", Double.NaN);
                                    double Starboard = XMLHelper.LoadElement(element, "Starboard", Double.NaN);
                                    double Forward = XMLHelper.LoadElement(element, "Forward", Double.NaN);
                                    double Depth = XMLHelper.LoadElement(element, "Depth", Double.NaN);
                                    // NaN is the default given for every field, so an element that
                                    // lacks any of the six values, or holds NaN, is skipped
                                    // entirely. Starboard, Forward and Depth are used only in this
                                    // check and in the log line.
                                    if (!Double.IsNaN(Pitch) && !Double.IsNaN(Roll)
                                                             && !Double.IsNaN(Heading) && !Double.IsNaN(Starboard)
                                                             && !Double.IsNaN(Forward) && !Double.IsNaN(Depth))
                                    {
                                        // scalar orientation from output
                                        PitchRollHeading ParentToTcvr = new PitchRollHeading(Pitch, Roll, Heading);

                                        // From current config, get the transform from top level parent to 'new parent'
                                        // we need this reverted
                                        UID.ReferenceFrameUID TopLevelParentUID = m_ReferenceFrameManager.GetTopLevelParent(tcvrUID);
                                        UID.ReferenceFrameUID NewParentUID = TransceiverReferenceFrame.GetParentUID();
                                        TransformationHomogeneous Current_NewParentToTopLevelTransform = new TransformationHomogeneous();
                                        // Fills the transform between the transceiver's current
                                        // parent and the top-level frame. When the parent is the
                                        // top-level frame itself, both UIDs passed here are equal.
                                        m_ReferenceFrameManager.GetTransformation(TopLevelParentUID, NewParentUID, out Current_NewParentToTopLevelTransform);

                                        // Calc Transform from what we are about to set as distance and new parent
                                        TransformationHomogeneous ParentToTcvrTransform = new TransformationHomogeneous(ParentToTcvr, new PositionXYZ(0, 0, 0));

                                        // Concatenate the transforms so that they top level has correct orientation again
                                        // Desired_Transform * ParentToTCVR_offset = Current_Transform
                                        TransformationHomogeneous NewTopLevelToTcvrReferenceFrame = TransformationHomogeneous.Product(Current_NewParentToTopLevelTransform, ParentToTcvrTransform);
                                        // The stored orientation is the parent-to-top-level
                                        // transform multiplied by the tool's pure rotation, which
                                        // has zero translation. UnPitchRollHeading splits the
                                        // product back into three angles, and SetOrientation
                                        // stores them on the transceiver frame in the order they
                                        // come out.
                                        double Ox, Oy, Oz;
                                        NewTopLevelToTcvrReferenceFrame.UnPitchRollHeading(out Ox, out Oy, out Oz);

                                        // Set OC3 YPR
                                        TransceiverReferenceFrame.SetOrientation(Ox, Oy, Oz);

                                        // The process above sets the YPR such that the GPS Mark appears in the same place, in OC3.
                                        // But it affect the position of the vessel dot.
                                        // In real world situations this isn't reflected in the position of the vessel dot
                                        // In a simulation the process causes the dot to shift so the vessel appears to move off the heading
                                        // track as the ship changes heading. At Heading zero the track does not appear to move.
                                        if (TopLevelParentUID != NewParentUID)
                                        {
                                            // By default the GPS/Heading/Attitude offsets are the values from the xml file.
                                            // But if the NewParent is a GPS, Heading or Attitude then there maybe offsets set in
                                            // OC3, that should be used for this computation.
                                            IPitchRollHeading GPSParentToTCVRoffsets;

                                            // This block runs only when the transceiver's parent
                                            // is not the top-level frame. If the parent is a
                                            // device whose properties copy is LodestarProperties,
                                            // its three ship corrections become the parent
                                            // offsets. Any other parent leaves the offsets null.
                                            DeviceUID DevUID = NewParentUID as DeviceUID;
                                            if (DevUID != null)
                                            {
                                                // new parent is a device, might be a Lodestart
                                                LodestarProperties properties = m_DeviceProvider.GetDevice(DevUID).GetPropertiesCopy() as LodestarProperties;
                                                if (properties != null)
                                                {
                                                    GPSParentToTCVRoffsets = new PitchRollHeading(properties.LodestarToShipPitchCorrection, properties.LodestarToShipRollCorrection, properties.LodestarToShipHeadingCorrection);
                                                 }
                                                 else
                                                {
                                                    // new parent is a device, but not Lodestart
                                                    GPSParentToTCVRoffsets = null;
                                                 }
                                            }
                                            else
                                            {
                                                // new parent is NOT a device
                                                GPSParentToTCVRoffsets = null;
                                            }

                                            // If any of the above fails we just use the CASIUS result, which may not give exactly correct results.

                                            if (GPSParentToTCVRoffsets == null)
                                            {
                                                // We inverse the offset YPR from the NewParent above, to get the old gps/heading/attitude offsets to use
                                                GPSParentToTCVRoffsets = TransformationHomogeneous.InvertOrientation(m_ReferenceFrameManager.GetReferenceFrame(NewParentUID).GetOrientation());
                                            }

                                            // With no LodestarProperties, the parent offsets are
                                            // the inverse of the parent frame's own orientation.
                                            // CalculateLodestarToTcvrOrientation combines the
                                            // tool's angles with these offsets and returns pitch,
                                            // roll and yaw, which are passed to PitchRollHeading
                                            // in that order. The null-conditional calls set the
                                            // offsets only when a device provider exists and the
                                            // frame's device is an ITransceiver; otherwise nothing
                                            // is set and no error is raised.
                                            double xGPSMarkY, xGPSMarkP, xGPSMarkR;
                                            ReferenceFrameHelpers.CalculateLodestarToTcvrOrientation(
                                                Pitch, Roll, Heading,
                                                GPSParentToTCVRoffsets.Pitch, GPSParentToTCVRoffsets.Roll, GPSParentToTCVRoffsets.Heading,
                                                out xGPSMarkP, out xGPSMarkR, out xGPSMarkY);

                                            (m_DeviceProvider?.GetDevice(TransceiverReferenceFrame.GetUID() as DeviceUID) as ITransceiver)
                                                            ?.SetTransceiverOffsets(new PitchRollHeading(xGPSMarkP, xGPSMarkR, xGPSMarkY));
                                        }

                                        // Transaction log
                                        string s = "P=" + Pitch.ToString() + " R=" + Roll.ToString() +
                                                    " H=" + Heading.ToString();
                                        // Numbers use the current culture, Z is the negated Depth,
                                        // and no space comes before X. Pitch 0.5, Roll -0.2,
                                        // Heading 12, Starboard 1, Forward 2 and Depth 3 give
                                        // "P=0.5 R=-0.2 H=12X=1 Y=2 Z=-3" under a culture with a
                                        // decimal point.
                                        s += "X=" + Starboard.ToString() + " Y=" + Forward.ToString() +
                                                    " Z=" + (-1.0 * Depth).ToString();
                                        // One transaction is logged for each Transceiver element
                                        // whose orientation was applied.
                                        m_UserTransactionLog.LogUserTransaction("CASIUS6 Complete", TransceiverReferenceFrame.GetName(), s);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        WindowsEvent.Log(e, "CASIUS MainForm Exception", 82013);
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "CASIUS MainForm Exception", 82014);
            }
            
            // This cleanup runs after success, refusal or a caught exception alike, so the Process
            // and Archive buttons disabled by the archive click are always enabled again.
            m_CasiusProcessingForm = null;
            m_ProcessButton.Enabled = true;
            m_ArchiveButton.Enabled = true;
            UpdateProcessButtonState();
        }





        /// <summary>
        /// Runs when the Windows Forms processing form closes. Unlike the CASIUS6 path, it takes
        /// the transceiver from the current combo selection rather than from a result file. It
        /// reads orientation and distance through ParseCASIUSOutputFile and sets both on that
        /// frame, and it leaves the device offsets alone.
        /// </summary>
        private void CasiusProcessingForm_FormClosedHandler(object sender, FormClosedEventArgs e)
        {
            this.Show();
            try
            {
                if ((m_CasiusProcessingForm.ReturnCode == 1) && IsImportAllowed())
                {
                    // Find the transceiver reference frame
                    DeviceUID deviceUID = m_TransceiverCombo.SelectedItem.GetUID() as DeviceUID;
                    // A selection whose UID is not a DeviceUID ends the import here without a
                    // message.
                    if (deviceUID != null)
                    {
                        IReferenceFrame TransceiverReferenceFrame = m_ReferenceFrameManager.GetReferenceFrame(deviceUID);
                        if (TransceiverReferenceFrame != null)
                        {
                            PitchRollHeading ParentToTcvr = new PitchRollHeading();
                            // The null checks require the frame's current distance to be a
                            // PositionXYZ; otherwise the results are neither parsed nor applied.
                            // When ParseCASIUSOutputFile runs, its out parameters replace both
                            // initial values.
                            PositionXYZ ParentToTcvrDistance = TransceiverReferenceFrame.GetDistanceFromParent() as PositionXYZ;

                            // Parse the output file and get the results
                            if (ParentToTcvr != null && ParentToTcvrDistance != null
                                && ParseCASIUSOutputFile(ref ParentToTcvr, ref ParentToTcvrDistance))
                            {
                                // Now apply the results to the reference frame
                                // From current config, get the transform from top level parent to 'new parent'
                                // we need this reverted
                                UID.ReferenceFrameUID TopLevelParentUID = m_ReferenceFrameManager.GetTopLevelParent(deviceUID);
                                UID.ReferenceFrameUID NewParentUID = TransceiverReferenceFrame.GetParentUID();
                                TransformationHomogeneous Current_NewParentToTopLevelTransform = new TransformationHomogeneous();
                                m_ReferenceFrameManager.GetTransformation(TopLevelParentUID, NewParentUID, out Current_NewParentToTopLevelTransform);

                                // Calc Transform from what we are about to set as distance and new parent
                                TransformationHomogeneous ParentToTcvrTransform = new TransformationHomogeneous(ParentToTcvr, new PositionXYZ(0, 0, 0));

                                // Concatenate the transforms so that they top level has correct orientation again
                                // Desired_Transform * ParentToTCVR_offset = Current_Transform
                                TransformationHomogeneous NewTopLevelToTcvrReferenceFrame = TransformationHomogeneous.Product(Current_NewParentToTopLevelTransform, ParentToTcvrTransform);
                                // As in the CASIUS6 handler, the parent-to-top-level transform
                                // times the tool's rotation is turned back into three angles on
                                // the transceiver frame. Here the parsed distance is also stored
                                // as the frame's offset from its parent.
                                double Ox, Oy, Oz;
                                NewTopLevelToTcvrReferenceFrame.UnPitchRollHeading(out Ox, out Oy, out Oz);

                                // Set OC3 YPR
                                TransceiverReferenceFrame.SetOrientation(Ox, Oy, Oz);

                                // Set OC3 distance
                                TransceiverReferenceFrame.SetDistanceFromParent(ParentToTcvrDistance);


                                // Transaction log
                                String s = "P=" + ParentToTcvr.Pitch.ToString(CultureInfo.InvariantCulture) + " R=" + ParentToTcvr.Roll.ToString(CultureInfo.InvariantCulture) +
                                            " H=" + ParentToTcvr.Heading.ToString(CultureInfo.InvariantCulture);
                                // Unlike the CASIUS6 log, numbers use the invariant culture, so a
                                // decimal point appears even on machines set to a comma, for
                                // example "P=0.25 R=-1.5 H=90X=0.1 Y=2 Z=-3".
                                s += "X=" + ParentToTcvrDistance.X.ToString(CultureInfo.InvariantCulture) + " Y=" + ParentToTcvrDistance.Y.ToString(CultureInfo.InvariantCulture) +
                                            " Z=" + ParentToTcvrDistance.Z.ToString(CultureInfo.InvariantCulture);
                                m_UserTransactionLog.LogUserTransaction("CASIUS Complete", TransceiverReferenceFrame.GetName(), s);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS MainForm Exception", 82015);
            }

            // Runs whether or not the import happened or threw, and clears the field that
            // ShowModeless checks.
            m_CasiusProcessingForm = null;
            m_ProcessButton.Enabled = true;
            m_ArchiveButton.Enabled = true;
            UpdateProcessButtonState();
        }

        /// <summary>
        /// Returns whether results may be applied on this machine. Without dual redundancy, or when
        /// this machine is already Master, it returns true with no prompt. On any other redundancy
        /// state it asks the user. Yes calls BecomeMaster and returns true; No returns false. An
        /// exception is logged and leaves the result true.
        /// </summary>
        private bool IsImportAllowed()
        {
            bool bOk = true;

            try
            {
                // Only Master can run the import
                if (ProductSettings.SupportsDualRedundancy())
                {
                    // Check if master
                    if (Redundancy.State != DualRedundantState.Master)
                    {
                        if (MessageForm.ShowDialog("You are not allowed to import the CASIUS results on a Slave machine\nDo you wish to Become Master and import the results?", MessageBoxButtons.YesNo, false,
                                                   System.Windows.Forms.FormStartPosition.CenterScreen, new System.Drawing.Point(),
                                                   new System.Drawing.Size()) == System.Windows.Forms.DialogResult.Yes)
                        {
                            m_MainUIHost.BecomeMaster();
                        }
                        else
                        {
                            bOk = false;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "CASIUS MainForm Exception", 82019);
            }

            return bOk;
        }

        /// <summary>
        /// Starts a recording leg once the logger is reachable and CanThrowAwayLastLeg allows an
        /// unsaved previous leg to be dropped. A press while already recording changes only the
        /// button states. Recording starts only when a time provider exists, because the start time
        /// comes from it.
        /// </summary>
        private void m_StartRecordingButton_Click(object sender, EventArgs e)
        {
            // check the logger instance is available
            if (LoggerAvailable() == false)
            {
                TellUserLoggerNotAvailable();
                return;
            }

            try
            {
                // check the current Leg is saved, or ok to throw away
                if (CanThrowAwayLastLeg("You have not saved the previous Leg Data.\r\nStart anyway?"))
                {
                    // If not yet recording, send START to 'device'
                    if (m_bRecording == false)
                    {
                        m_UserTransactionLog.LogUserTransaction("CASIUS Start");

                        if (m_TimeProvider != null)
                        {
                            // Record the start time
                            // ** Should really use GetExactCommonTime() but this is very time consuming and can cause 
                            // timeouts on the UI using mockers when the Logging thread is also running.
                            m_StartDateTime = m_TimeProvider.GetApproximateCommonTime();
                            // Range counts are reset when a leg starts so they cover only that
                            // leg; the save handler resets them again after storing the leg.
                            ClearMeasuredRangesCounts();
                            m_bRecording = true;
                        }

                        // The re-check covers a missing time provider. In that case m_bRecording
                        // stays false and the status label keeps its old text.
                        if (m_bRecording)
                        {
                            m_ErrorReasonsTextBox.Visible = false;
                            m_ErrorLabel.Text = "Recording...";
                            m_ErrorLabel.ForeColor = Color.SteelBlue;
                        }
                    }

                    UpdateRecordingButtonStates();
                    UpdateProcessButtonState();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS MainForm Exception", 82020);
            }
        }

        /// <summary>
        /// Stops the leg and stamps its end time. If the logger is gone, recording is forced off
        /// without taking an end time, so m_EndDateTime keeps its earlier value. Without a time
        /// provider m_bRecording stays true and the label does not change.
        /// </summary>
        private void m_StopRecordingButton_Click(object sender, EventArgs e)
        {
            // check the logger instance is available
            if (LoggerAvailable() == false)
            {
                TellUserLoggerNotAvailable();
                m_bRecording = false;
                UpdateRecordingButtonStates();
                UpdateProcessButtonState();
                return;
            }

            try
            {
                // If recording, send STOP to 'device'
                if (m_bRecording)
                {
                    m_UserTransactionLog.LogUserTransaction("CASIUS Stop");

                    if (m_TimeProvider != null)
                    {
                        // Record the stop time
                        // ** Should really use GetExactCommonTime() but this is very time consuming and can cause 
                        // timeouts on the UI using mockers when the Logging thread is also running.
                        m_EndDateTime = m_TimeProvider.GetApproximateCommonTime();
                        m_bRecording = false;
                    }

                    if (m_bRecording == false)
                    {
                        m_ErrorReasonsTextBox.Visible = false;
                        m_ErrorLabel.Text = "Ready to start recording";
                        m_ErrorLabel.ForeColor = Color.SteelBlue;
                    }

                }

                // Button states are refreshed even when no recording was in progress.
                UpdateRecordingButtonStates();
                UpdateProcessButtonState();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS MainForm Exception", 82021);
            }
        }

        /// <summary>
        /// Saves the leg bracketed by the last start and stop times. LogTimeBracket records it, a
        /// table row with Use checked is added, the leg counter goes up by one and the Save button
        /// is disabled. The export and archive loops later read these rows back through their Tags.
        /// </summary>
        private void m_SaveToDatabaseButton_Click(object sender, EventArgs e)
        {
            // check the logger instance is available
            if (LoggerAvailable() == false)
            {
                TellUserLoggerNotAvailable();
                return;
            }

            try
            {
                m_UserTransactionLog.LogUserTransaction("CASIUS Save to DB");

                // Save the current time bracket to teh database
                LogTimeBracket();
                AddFromToDateTimeRow(new FromToDateTime(true, m_StartDateTime, m_EndDateTime, String.Empty));
                // The counter is read, cast to int and written back one higher, so 3 becomes 4.
                int NumberOfLegs = (int)m_NumberOfLegsNumericBox.GetValue();
                m_NumberOfLegsNumericBox.SetValue(NumberOfLegs + 1);

                m_SaveToDatabaseButton.Enabled = false;

                UpdateProcessButtonState();

                ClearMeasuredRangesCounts();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS MainForm Exception", 82022);
            }
        }

        /// <summary>
        /// Only the transceiver combo also refreshes the output path; the other device combos
        /// refresh only the Process button.
        /// </summary>
        private void m_TransceiverCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Automatically populate the output directory once the transceiver combo is populated with a valid device
            PopulateOutputDirectory();
            UpdateProcessButtonState();
        }

        private void m_BeaconCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateProcessButtonState();
        }

        private void m_GPSCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateProcessButtonState();
        }

        private void m_HeadingCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateProcessButtonState();
        }

        private void m_AttitudeCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateProcessButtonState();
        }


        private void xxxUseFromToCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateProcessButtonState();
        }

        #region Archive Button handlers and phase code

        /// <summary>
        /// Starts the archive chain on the UI thread after warning that it may take minutes.
        /// Process and Archive are disabled first, and the success and overwrite flags are reset
        /// because phases one and two set them again. LogStopCalibration is the counterpart of the
        /// LogStartCalibration call in Subscribe.
        /// </summary>
        private void m_ArchiveButton_Click(object sender, EventArgs e)
        {
            // check the logger instance is available
            if (LoggerAvailable() == false)
            {
                TellUserLoggerNotAvailable();
                return;
            }

            MessageForm.ShowDialog("The CASIUS Data Archive may take several minutes, and\nyou will be notified when it has completed.", MessageBoxButtons.OK, false, System.Windows.Forms.FormStartPosition.CenterScreen, new System.Drawing.Point(), new System.Drawing.Size());

            LogStopCalibration();
            m_ProcessButton.Enabled = false;
            m_ArchiveButton.Enabled = false;

            m_UserTransactionLog.LogUserTransaction("CASIUS Data Archive");

            m_bArchiveCasiusDataSuccess = false;
            m_bOverwriteExistingArchive = false;

            this.m_ArchivePhase = 1;
            ArchivePhase1();
        }

        /// <summary>
        /// Advances the archive chain one step each time ArchivePhaseCompleteEvent is raised. When
        /// FormHelper reports a cross-thread call, the method re-posts itself with BeginInvoke and
        /// returns, so the switch runs on the form's thread. That matters because phase two raises
        /// the event from the worker started for it.
        /// </summary>
        private void ArchivePhaseCompleteEventHandler()
        {
            if (FormHelper.InvokeRequired(this))
            {
                FormHelper.BeginInvoke(this, new ArchivePhaseCompleteDelegate(ArchivePhaseCompleteEventHandler));
                return;
            }

            // In a normal run, the click sets phase 1 and runs phase one. Its event sets 2 and
            // starts phase two, whose event sets 3 and runs phase three. That event sets 0 and
            // refreshes the buttons. If the user refuses to overwrite, phase one sets 3 itself, so
            // the next event goes straight to 0 and phase two never runs.
            switch (m_ArchivePhase)
            {
                case 1:
                    this.m_ArchivePhase = 2;
                    StartExportPhaseAsThread(new ThreadStart(ArchivePhase2));
                    break;

                case 2:
                    this.m_ArchivePhase = 3;
                    ArchivePhase3();
                    break;

                case 3:
                    this.m_ArchivePhase = 0;
                    UpdateProcessButtonState();
                    break;
            }
        }

        /// <summary>
        /// Phase one runs on the UI thread from the click. It makes sure the output folder exists,
        /// derives the zip name and asks before replacing an existing archive. It then copies the
        /// leg table into m_FromToPairs, which phase two uses instead of reading the table
        /// controls.
        /// </summary>
        private void ArchivePhase1()
        {
            try
            {
                bool bStop = false;
                m_bArchiveTheCasiusData = true;

                // Make sure that the output directory exists
                string sPath = Path.GetDirectoryName(this.m_OutputDirectoryTextBox.Text);
                if (!Directory.Exists(sPath))
                {
                    DirectorySecurity dirSecurity = new DirectorySecurity();
                    SystemSecurity.SetUserDirectorySecurity(dirSecurity);
                    Directory.CreateDirectory(sPath, dirSecurity);
                }

                // Check if an arhive already exists
                string sFilename = this.m_OutputDirectoryTextBox.Text;
                // .cas in any letter case is replaced, so legs.cas becomes legs.zip.
                m_sArchiveFilename = Regex.Replace(sFilename, @"\.cas", ".zip", RegexOptions.IgnoreCase);
                if (File.Exists(m_sArchiveFilename))
                {
                    if (MessageForm.ShowDialog("Casius Data Archive file already exists. Select 'Yes' to replace\nthe file, or 'No' to cancel the archive.", MessageBoxButtons.YesNo, false,
                                                             System.Windows.Forms.FormStartPosition.CenterScreen, new System.Drawing.Point(),
                                                             new System.Drawing.Size()) == System.Windows.Forms.DialogResult.Yes)
                    {
                        m_bOverwriteExistingArchive = true;
                    }
                    else
                    {
                        // Declining sets phase 3 before the event is raised, so the handler ends
                        // the chain at once; m_FromToPairs is not rebuilt.
                        m_ArchivePhase = 3;
                        bStop = true;
                    }
                }

                if (!bStop)
                {
                    // Extract the From-To pairs
                    m_FromToPairs = new List<IFromToDateTime>();
                    for (int i = 1; i <= m_CollectedDataLegsTable.RowCount - 2; ++i)
                    {
                        FromToDateTimeRowInfo rowInfo = GetFromToDateTimeRowControls(i);
                        CommonTime fromTime = (CommonTime)rowInfo.FromTextBox.Tag;
                        CommonTime toTime = (CommonTime)rowInfo.ToTextBox.Tag;
                        FromToDateTime ft = new FromToDateTime(rowInfo.UseCheckBox.Checked, fromTime, toTime, String.Empty);
                        m_FromToPairs.Add(ft);
                    }
                }

                // trigger the next phase of the Process
                ArchivePhaseCompleteEvent();
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "CASIUS data archive failed", 82016);
                m_ArchivePhase = 0;
                this.Show();
            }

        }

        /// <summary>
        /// Phase two is started through StartExportPhaseAsThread. It asks the job file manager to
        /// archive the current job's legs into the zip, then blocks for at most 20000 ms waiting
        /// for the completion event. Success is taken from whether the zip exists afterwards, not
        /// from the wait's result, so a timeout with the file present still counts. With no job
        /// file manager nothing is archived and the chain simply moves on.
        /// </summary>
        private void ArchivePhase2()
        {
            try
            {
                // Lets only archive casius data if needed
                if (m_bArchiveTheCasiusData && (m_JobFileManager != null))
                {
                    // cheap thing to do, but need to have off UI thread - this may take some time.
                    // and we need the UI inputs of From-To times by the time this part is run.
                    // and with MTF that could be in another process - UI threads!
                    m_CasiusArchiveCompleteEvent.Reset();
                    // The event was reset just before this call, so a signal left over from an
                    // earlier archive cannot end the wait below at once. The manager receives the
                    // event to set when it finishes.
                    m_JobFileManager.ArchiveCasiusData(m_JobFileManager.GetCurrentJobDetails().Name, m_FromToPairs,
                                        m_sArchiveFilename, m_bOverwriteExistingArchive, m_CasiusArchiveCompleteEvent);

                    m_CasiusArchiveCompleteEvent.WaitOne(20000, false);  // archive should take about 3 seconds...

                    m_bArchiveCasiusDataSuccess = File.Exists(m_sArchiveFilename);
                }

                // trigger the next phase of the Archive
                ArchivePhaseCompleteEvent();
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "CASIUS data archive failed", 82017);
                m_ArchivePhase = 0;
                FormHelper.BeginInvoke(this, new MethodInvoker(this.Show));
            }
        }

        /// <summary>
        /// Phase three only raises the event again, which moves the handler from 3 to 0 and ends
        /// the chain.
        /// </summary>
        private void ArchivePhase3()
        {
            try
            {
                ArchivePhaseCompleteEvent();
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "CASIUS export failed", 82018);
                m_ArchivePhase = 0;
                this.Show();
            }

        }


        #endregion

        #region Modeless subs

        /// <summary>
        /// Shows this form only while no Windows Forms processing form is open. Both close handlers
        /// clear m_CasiusProcessingForm, so a later call after a tool closes shows the form. The
        /// CASIUS6 window field is not checked here.
        /// </summary>
        public override void ShowModeless()
        {
            // if there is no casius tool UI, lets show our UI, otherwise it must
            // already be out there, we dont want it closing on us...
            if (m_CasiusProcessingForm == null)
            {
                base.ShowModeless();
            }
        }

        #endregion

        /// <summary>
        /// Stores the host services; it must run before any button is used, since every handler
        /// reads these fields. It then wires the two phase events to their handlers and subscribes
        /// to reference frame, status panel and MeasuredRanges notifications. Finally it hooks the
        /// five device combos to the reference frame manager and fills the tables. Calling it twice
        /// would add each phase handler twice, so every phase event would advance its chain twice.
        /// </summary>
        public void Subscribe(Ixmebex.NLogger.ILogger iLogger, Ixmebex.EventModel.IEventManager iEventManager, Ixmebex.DeviceManager.Interface.IDeviceProvider iDevProvider, Ixmebex.NReferenceFrame.IReferenceFrameManager iRFM, Ixmebex.NTracker.ITracker iTracker,
            Ixmebex.TrackerObservations.IObservationManager iOM, Ixmebex.Time.ITimeProvider itp, Ixmebex.UIControls.NavDeviceStatusPanel dsp, Ixmebex.UI.IMainUIHost imuih, Ixmebex.UI.IUserTransactionLog log, Ixmebex.SystemManager.IJobFileManager iJFM)
        {
            m_LoggerInterface = iLogger;
            m_EventManager = iEventManager;
            m_DeviceProvider = iDevProvider;
            m_ReferenceFrameManager = iRFM;
            m_TrackerInterface = iTracker;
            m_ObservationManager = iOM;
            m_TimeProvider = itp;
            m_NavDeviceStatusPanel = dsp;
            m_MainUIHost = imuih;
            m_UserTransactionLog = log;
            m_JobFileManager = iJFM;

            // Subscribe to the export phase events
            ExportPhaseCompleteEvent += new ExportPhaseCompleteDelegate(this.ExportPhaseCompleteEventHandler);
            ArchivePhaseCompleteEvent += new ArchivePhaseCompleteDelegate(this.ArchivePhaseCompleteEventHandler);

            // Subscribe to the last 'root level' reference frame before this one gets deleted. This will trigger
            // the control to repopulate itself with the new reference frame list.
            if (m_ReferenceFrameManager != null)
            {
                // These subscriptions are skipped when no reference frame manager is given, but
                // the combos below are still subscribed with that same possibly null manager.
                m_ReferenceFrameManager.SubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler, 0);
                m_ReferenceFrameManager.SubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler, 0);
                m_ReferenceFrameManager.SubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler, 0);
                m_ReferenceFrameManager.SubscribeTo_ReferenceFrameParentChanged(ReferenceFrameParentChangedHandler, 0);
            }

            // Subscribe to the NavDeviceStatusPanel and call the NavDeviceStatusPanelChangeHandler for the first time
            // based on the status panel devices available.
            if (m_NavDeviceStatusPanel != null)
            {
                m_NavDeviceStatusPanel.StatusPanelChangeEvent += new EventHandler<NavDeviceStatusPanelEventArgs>(NavDeviceStatusPanelChangeHandler);
                // Called once directly with null sender and arguments so the form reflects the
                // devices already on the panel, not only later changes; the handler must therefore
                // accept nulls.
                NavDeviceStatusPanelChangeHandler(null, null);
            }

            // Subscribe to the MeasuredRanges observation
            if (m_ObservationManager != null)
            {
                m_ObservationManager.SubscribeTo_MeasuredRanges(MeasuredRangesHandler, 0);
            }

            // Suscribe to each of the ReferenceFrameDropDownButtons
            m_TransceiverCombo.Subscribe(m_ReferenceFrameManager);
            m_BeaconCombo.Subscribe(m_ReferenceFrameManager);
            m_GPSCombo.Subscribe(m_ReferenceFrameManager);
            m_HeadingCombo.Subscribe(m_ReferenceFrameManager);
            m_AttitudeCombo.Subscribe(m_ReferenceFrameManager);

            // Initial population of the UI controls
            PopulateBeaconTable();
            // The tables are filled only after every service is stored and subscribed, so their
            // first contents come from those services. LogStartCalibration runs once for each
            // Subscribe call.
            RefreshAllBeaconGridRows();
            PopulateFromToDateTimeRows();
            LogStartCalibration();

            // make button state valid for a second...
            UpdateRecordingButtonStates();

            // enable button states
            UpdateProcessButtonState();
        }




    }
}
