/*
 * Lets an operator edit how a vehicle's reference frame is drawn: shape size, the CRP offset from
 * the shape origin, the outline file and the outline colour. UpdateUIAfterReferenceFrameChanged
 * copies the frame's editor data into the controls. ApplyChangedUISettings writes size and CRP
 * back only when their controls report a user edit, and writes colour whenever it differs from the
 * frame, logging each write under one transaction name. The outline file takes another path: the
 * browse dialog writes the chosen name to the frame as soon as it is accepted. Every method looks
 * up the reference frame afresh from PropertyContainer rather than keeping it in a field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using Ixmebex.UIControls;
using Ixmebex.Helpers;
using Ixmebex.Colours;
using Ixmebex.NReferenceFrame;
using Ixmebex.SystemManager;

namespace Ixmebex.UIPropertyControls
{
    /// <summary>
    /// Property page whose controls are laid out by InitializeComponent in three group boxes: shape
    /// size at top left, the outline file and colour below it, and the CRP distances on the right.
    /// </summary>
    public class VehiclePropertyShape : PropertyBase
    {
        /// <summary>
        /// The designer makes this box read-only, so its text changes only when a frame refresh or
        /// the browse dialog sets Text. Until the first refresh it shows the placeholder
        /// "xxxxxx.sdm".
        /// </summary>
        Ixmebex.UIControls.StandardTextBox m_ShapeFilePath;
        Ixmebex.UIControls.StandardGroupBox standardGroupBox2;
        Ixmebex.UIControls.StandardGroupBox standardGroupBox3;
        /// <summary>
        /// Starts with X and Y as NaN and two decimal places. A refresh replaces them with the
        /// frame's width and height.
        /// </summary>
        Ixmebex.UIControls.XYSizeBox m_ShapeSize;
        protected Ixmebex.UIControls.StandardButton m_BrowseForShapeFileButton;
        /// <summary>
        /// Both CRP boxes accept -10,000,000 to 10,000,000 with two decimals and start at NaN. By
        /// layout, the X box sits beside the Starboard label and this Y box beside the Forward
        /// label.
        /// </summary>
        private Ixmebex.UIControls.SimpleDistanceBox m_CRPYDistanceBox;
        private Ixmebex.UIControls.SimpleDistanceBox m_CRPXDistanceBox;
        private Ixmebex.UIControls.StandardLabel standardLabel2;
        private StandardGroupBox standardGroupBox4;
        private StandardLabel standardLabel4;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        /// <summary>
        /// WPF picker hosted in elementHost1. Its colours are System.Windows.Media.Color, so every
        /// exchange with the frame's System.Drawing.Color goes through GraphicsSupport.Convert.
        /// </summary>
        private DropDownCustomColorPicker.CustomColorPicker m_customColorPicker;
        private StandardLabel standardLabel1;
        private StandardLabel standardLabel5;
        private StandardLabel standardLabel3;

        /// <summary>
        /// Handlers are attached only after InitializeComponent has created the button and picker,
        /// because their fields are still null before that call.
        /// </summary>
        public VehiclePropertyShape()
        {
            InitializeComponent();

            // Wire up our event handlers
            m_BrowseForShapeFileButton.Click += new StandardButton.StandardButtonDelegate(m_BrowseForShapeFileButton_Click);
            // A colour pick only enables Apply; the colour reaches the frame later, in
            // ApplyChangedUISettings.
            m_customColorPicker.SelectedColorChanged += M_customColorPicker_SelectedColorChanged;

            // Runs after InitializeComponent so the application colours are applied to controls
            // that already exist.
            ApplicationColours.SetContainerControlColours(this);
        }
        #region Event handlers

        private void M_customColorPicker_SelectedColorChanged(System.Windows.Media.Color color)
        {
            // The picker has no UserModified flag for ApplyChangedUISettings to test, so the page
            // enables the Apply button directly.
            PropertyContainer.ForceEnableApplyButton();
            // Stores the picked colour on the picker so ApplyChangedUISettings reads it back when
            // it compares against the frame.
            m_customColorPicker.SelectedColor = color;
            return;
        }


        #endregion

        #region IPropertyBase Implementation

        /// <summary>
        /// Refreshes the shape controls when the shape outline or colour of the
        /// reference frame has changed
        /// </summary>
        /// <param name="args">all the properties associated with this update</param>
        public override void UpdateUIAfterReferenceFrameChanged(ReferenceFrameChangedEventArgs args)
        {
            // A null args gives nothing to refresh, so the controls keep what they showed before.
            if (args == null)
            {
                return;
            }

            // Pick it up locally
            var requestedReferenceFrame = PropertyContainer.LookupReferenceFrame();

            // With no frame, the controls are left as they were rather than cleared.
            if (requestedReferenceFrame == null)
            {
                return;
            }

            // ModifiedField is a bit mask, so the controls refresh when any bit it shares with
            // ShapeOutlineAndColour is set; other updates leave the page untouched.
            if ((args.ModifiedField & ReferenceFramePropertyField.EditorData) != 0)
            {
                // The frame stores sizes as floats; they are widened to double for the controls.
                // Width maps to X and Height to Y, matching the Width and Length labels.
                m_ShapeSize.X = (double) requestedReferenceFrame.GetEditorDataSizeMetres().Width;
                m_ShapeSize.Y = (double) requestedReferenceFrame.GetEditorDataSizeMetres().Height;
                // For example, a stored point of (1.5, -2) shows 1.5 in the Starboard box and -2
                // in the Forward box.
                m_CRPXDistanceBox.Distance = (double) requestedReferenceFrame.GetEditorDataCrpToShapeOrigin().X;
                m_CRPYDistanceBox.Distance = (double) requestedReferenceFrame.GetEditorDataCrpToShapeOrigin().Y;

                // The stored name is shown as it is; an extension is forced only on a name that
                // comes back from the browse dialog.
                m_ShapeFilePath.Text = requestedReferenceFrame.GetEditorDataShapeFileName();
                // Converted to the picker's media colour; ApplyChangedUISettings converts it back
                // before comparing it with the frame's colour.
                m_customColorPicker.SelectedColor = GraphicsSupport.Convert(requestedReferenceFrame.GetEditorDataColor());
            }
        }

        /// <summary>
        /// Apply the changed shape values associated with this Vehicle on the UI
        /// </summary>
        /// <param name="bDontApplyToPhysicalDevice">Not used by this page.</param>
        /// <returns>False if there is no reference frame, otherwise true.</returns>
        public override bool ApplyChangedUISettings(bool bDontApplyToPhysicalDevice)
        {
            // Stays false only on the early return below; once a frame exists the method returns
            // true whether or not anything changed.
            bool bDetectedChange = false;

            // Pick it up locally
            var requestedReferenceFrame = PropertyContainer.LookupReferenceFrame();

            if (requestedReferenceFrame == null)
            {
                // With no frame, nothing is written or logged.
                return bDetectedChange;
            }

            // Every log entry from this apply shares this name, so one apply groups its edits
            // under the vehicle's name.
            string sTransactionName = "Change Vehicle " + requestedReferenceFrame.GetName();

            // Shape Size
            if (m_ShapeSize.UserModified)
            {
                // Both axes are written together even if only one was edited, and the doubles are
                // narrowed to float for SizeF.
                var shapeSizeF = new SizeF((float)m_ShapeSize.X, (float)m_ShapeSize.Y);
                // For example, Width 2.5 and Length 10 become SizeF(2.5, 10), which is logged as
                // "{Width=2.5, Height=10}".
                requestedReferenceFrame.SetEditorDataSizeMetres(shapeSizeF);
                m_UserTransactionLog.LogUserTransaction(sTransactionName, "ShapeSize", shapeSizeF.ToString());
            }

            // Shape Colour
            Color color = GraphicsSupport.Convert(m_customColorPicker.SelectedColor);
            // Colour has no user-modified flag, so the picker's colour is compared with the
            // frame's; an unchanged colour is neither written nor logged.
            if (color != requestedReferenceFrame.GetEditorDataColor())
            {
                // The colour converted once above is the value both written to the frame and
                // logged, so the log matches what the frame received.
                requestedReferenceFrame.SetEditorDataColor(color);
                m_UserTransactionLog.LogUserTransaction(sTransactionName, "ShapeColor", color.ToString());
            }

            // CRP to Center Distance
            if (m_CRPXDistanceBox.UserModified || m_CRPYDistanceBox.UserModified)
            {
                // As with size, X and Y go together as one point when either box was edited.
                var pointF = new PointF((float)m_CRPXDistanceBox.Distance, (float)m_CRPYDistanceBox.Distance);
                // For example, Starboard 1.25 and Forward -3 give PointF(1.25, -3), which is
                // logged as "{X=1.25, Y=-3}".
                requestedReferenceFrame.SetEditorDataCrpToShapeOrigin(pointF);
                m_UserTransactionLog.LogUserTransaction(sTransactionName, "CrpToCentreMetres", pointF.ToString());
            }

            return true;
        }

        #endregion

        #region Support methods and event handlers


        /// <summary>
        /// Each click builds and then disposes its own dialog, so no dialog state carries over from
        /// one click to the next.
        /// </summary>
        private void m_BrowseForShapeFileButton_Click(object sender, EventArgs e)
        {
            ShapeFileOpenBrowseForm browseForm = new ShapeFileOpenBrowseForm();

            // set extentions of interest
            if (ProductSettings.Windows7orLater)
            {
                // The extension listed here and the one appended after OK both come from the same
                // ProductSettings.Windows7orLater test, so dxf pairs with dxf and sdm with sdm.
                browseForm.ExtensionsOfInterest = new List<string>(new string[] { "dxf" });
            }
            else
            {
                browseForm.ExtensionsOfInterest = new List<string>(new string[] { "sdm" });
            }
            

            // Looked up once per click. The same frame feeds the transfer object, the file list,
            // both log entries and the final write.
            IReferenceFrame referenceFrame = PropertyContainer.LookupReferenceFrame();

            // pass in the file transfer interface
            browseForm.FileTransferInterface = new ShapeFileTransfer(referenceFrame);

            // Cleared so the dialog opens with no name. After OK, this property holds the chosen
            // name, which becomes the shown file name.
            browseForm.NameText = string.Empty;

            // Converts the frame's stored shape files into the dialog's list entries, keeping
            // name, modified time and description.
            List<IFileDetails> filenames = referenceFrame.GetAvailableShapeFileNames();
            var result = new List<FileOpenSaveDetails>();
            foreach(var value in filenames)
            {
                result.Add(new FileOpenSaveDetails(value.Name, value.LastModified, value.Description));
            }

            browseForm.FileDetailsList = result;

            browseForm.FileLargeImage = ImageProvider.GetShapeIconLargeImage();
            browseForm.FileSmallImage = ImageProvider.GetShapeIconSmallImage();


            // Logged before the dialog opens, so a cancelled browse still leaves this entry.
            m_UserTransactionLog.LogUserTransaction("Browse for Shape", referenceFrame.GetName());

            // Cancel, or any result other than OK, leaves both the text box and the frame
            // unchanged.
            if (browseForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (ProductSettings.Windows7orLater)
                {
                    // Whatever extension was typed is replaced, e.g. "hull.sdm" or "hull" both
                    // become "hull.dxf" here.
                    m_ShapeFilePath.Text = System.IO.Path.GetFileNameWithoutExtension(browseForm.NameText) + ".dxf";
                }
                else
                {
                    // GetFileNameWithoutExtension also drops any directory, so C:\shapes\hull.dxf
                    // becomes "hull.sdm" on this branch.
                    m_ShapeFilePath.Text = System.IO.Path.GetFileNameWithoutExtension(browseForm.NameText) + ".sdm";
                }
                // The file name reaches the frame immediately, not through ApplyChangedUISettings,
                // and a new shape is logged only when the dialog returns OK.
                referenceFrame.SetEditorDataShapeFileName(m_ShapeFilePath.Text);
                m_UserTransactionLog.LogUserTransaction("New Shape Accepted", referenceFrame.GetName());
            }

            // The dialog is disposed whether or not it was accepted; any exception from Dispose is
            // discarded.
            try
            {
                // Runs only after ShowDialog has returned and NameText has been read, so releasing
                // the form loses nothing this handler needs.
                browseForm.Dispose();
            }
            catch (Exception)
            {
            }
        }

        #endregion
        #region Component Designer generated code

        /// <summary>
        /// Standard designer cleanup for the components container, followed by the base class's own
        /// Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is released only on an explicit Dispose, not during finalisation, before
            // the base class cleans up.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private IContainer components;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.standardGroupBox2 = new Ixmebex.UIControls.StandardGroupBox();
            this.standardLabel4 = new Ixmebex.UIControls.StandardLabel();
            this.m_CRPXDistanceBox = new Ixmebex.UIControls.SimpleDistanceBox();
            this.m_CRPYDistanceBox = new Ixmebex.UIControls.SimpleDistanceBox();
            this.standardGroupBox3 = new Ixmebex.UIControls.StandardGroupBox();
            this.m_ShapeSize = new Ixmebex.UIControls.XYSizeBox();
            this.standardLabel2 = new Ixmebex.UIControls.StandardLabel();
            this.m_BrowseForShapeFileButton = new Ixmebex.UIControls.StandardButton();
            this.m_ShapeFilePath = new Ixmebex.UIControls.StandardTextBox();
            this.standardGroupBox4 = new Ixmebex.UIControls.StandardGroupBox();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.m_customColorPicker = new DropDownCustomColorPicker.CustomColorPicker();
            this.standardLabel1 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel3 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel5 = new Ixmebex.UIControls.StandardLabel();
            this.standardGroupBox2.SuspendLayout();
            this.standardGroupBox3.SuspendLayout();
            this.standardGroupBox4.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_ToolTip
            // 
            this.m_ToolTip.AutoPopDelay = 50000;
            // 
            // standardGroupBox2
            // 
            this.standardGroupBox2.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox2.Controls.Add(this.m_CRPYDistanceBox);
            this.standardGroupBox2.Controls.Add(this.standardLabel5);
            this.standardGroupBox2.Controls.Add(this.m_CRPXDistanceBox);
            this.standardGroupBox2.Controls.Add(this.standardLabel3);
            this.standardGroupBox2.Controls.Add(this.standardLabel4);
            this.standardGroupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox2.Location = new System.Drawing.Point(227, 3);
            this.standardGroupBox2.Name = "standardGroupBox2";
            this.standardGroupBox2.Size = new System.Drawing.Size(200, 309);
            this.standardGroupBox2.TabIndex = 2;
            this.standardGroupBox2.TabStop = false;
            this.standardGroupBox2.Text = "Central Reference Point";
            // 
            // standardLabel4
            // 
            this.standardLabel4.AutoSize = true;
            this.standardLabel4.BackColor = System.Drawing.Color.Black;
            this.standardLabel4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel4.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel4.Location = new System.Drawing.Point(19, 29);
            this.standardLabel4.Name = "standardLabel4";
            this.standardLabel4.Size = new System.Drawing.Size(170, 30);
            this.standardLabel4.TabIndex = 9;
            this.standardLabel4.Text = "Enter distance from the origin\r\n(0,0) of the shape to the CRP.";
            // 
            // m_CRPXDistanceBox
            // 
            this.m_CRPXDistanceBox.AutoSize = true;
            this.m_CRPXDistanceBox.BackColor = System.Drawing.Color.Black;
            this.m_CRPXDistanceBox.DecimalPlaces = ((uint)(2u));
            this.m_CRPXDistanceBox.Distance = double.NaN;
            this.m_CRPXDistanceBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_CRPXDistanceBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_CRPXDistanceBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_CRPXDistanceBox.HighlightOnUserModify = true;
            this.m_CRPXDistanceBox.Location = new System.Drawing.Point(88, 73);
            this.m_CRPXDistanceBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_CRPXDistanceBox.MaxValue = 10000000D;
            this.m_CRPXDistanceBox.MinValue = -10000000D;
            this.m_CRPXDistanceBox.Name = "m_CRPXDistanceBox";
            this.m_CRPXDistanceBox.ReadOnly = false;
            this.m_CRPXDistanceBox.Size = new System.Drawing.Size(86, 26);
            this.m_CRPXDistanceBox.TabIndex = 1;
            this.m_CRPXDistanceBox.UserModified = false;
            this.m_CRPXDistanceBox.Valid = false;
            // 
            // m_CRPYDistanceBox
            // 
            this.m_CRPYDistanceBox.AutoSize = true;
            this.m_CRPYDistanceBox.BackColor = System.Drawing.Color.Black;
            this.m_CRPYDistanceBox.DecimalPlaces = ((uint)(2u));
            this.m_CRPYDistanceBox.Distance = double.NaN;
            this.m_CRPYDistanceBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_CRPYDistanceBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_CRPYDistanceBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_CRPYDistanceBox.HighlightOnUserModify = true;
            this.m_CRPYDistanceBox.Location = new System.Drawing.Point(88, 110);
            this.m_CRPYDistanceBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_CRPYDistanceBox.MaxValue = 10000000D;
            this.m_CRPYDistanceBox.MinValue = -10000000D;
            this.m_CRPYDistanceBox.Name = "m_CRPYDistanceBox";
            this.m_CRPYDistanceBox.ReadOnly = false;
            this.m_CRPYDistanceBox.Size = new System.Drawing.Size(86, 26);
            this.m_CRPYDistanceBox.TabIndex = 0;
            this.m_CRPYDistanceBox.UserModified = false;
            this.m_CRPYDistanceBox.Valid = false;
            // 
            // standardGroupBox3
            // 
            this.standardGroupBox3.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox3.Controls.Add(this.m_ShapeSize);
            this.standardGroupBox3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox3.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox3.Location = new System.Drawing.Point(3, 3);
            this.standardGroupBox3.Name = "standardGroupBox3";
            this.standardGroupBox3.Size = new System.Drawing.Size(218, 99);
            this.standardGroupBox3.TabIndex = 1;
            this.standardGroupBox3.TabStop = false;
            this.standardGroupBox3.Text = "Shape Size";
            // 
            // m_ShapeSize
            // 
            this.m_ShapeSize.AutoSize = true;
            this.m_ShapeSize.BackColor = System.Drawing.Color.Black;
            this.m_ShapeSize.DecimalPlaces = ((uint)(2u));
            this.m_ShapeSize.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_ShapeSize.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_ShapeSize.HighlightForeColor = System.Drawing.Color.Black;
            this.m_ShapeSize.HighlightOnUserModify = true;
            this.m_ShapeSize.Location = new System.Drawing.Point(2, 22);
            this.m_ShapeSize.Margin = new System.Windows.Forms.Padding(5);
            this.m_ShapeSize.Name = "m_ShapeSize";
            this.m_ShapeSize.ReadOnly = false;
            this.m_ShapeSize.Size = new System.Drawing.Size(208, 62);
            this.m_ShapeSize.TabIndex = 0;
            this.m_ShapeSize.UserModified = false;
            this.m_ShapeSize.Valid = false;
            this.m_ShapeSize.X = double.NaN;
            this.m_ShapeSize.XLabel = "Width";
            this.m_ShapeSize.XReadOnly = false;
            this.m_ShapeSize.XValid = false;
            this.m_ShapeSize.Y = double.NaN;
            this.m_ShapeSize.YLabel = "Length";
            this.m_ShapeSize.YReadOnly = false;
            this.m_ShapeSize.YValid = false;
            // 
            // standardLabel2
            // 
            this.standardLabel2.AutoSize = true;
            this.standardLabel2.BackColor = System.Drawing.Color.Black;
            this.standardLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel2.Location = new System.Drawing.Point(24, 23);
            this.standardLabel2.Name = "standardLabel2";
            this.standardLabel2.Size = new System.Drawing.Size(27, 15);
            this.standardLabel2.TabIndex = 9;
            this.standardLabel2.Text = "File";
            // 
            // m_BrowseForShapeFileButton
            // 
            this.m_BrowseForShapeFileButton.BackColor = System.Drawing.Color.Transparent;
            this.m_BrowseForShapeFileButton.BorderWidth = 2;
            this.m_BrowseForShapeFileButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_BrowseForShapeFileButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_BrowseForShapeFileButton.Checked = false;
            this.m_BrowseForShapeFileButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_BrowseForShapeFileButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_BrowseForShapeFileButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_BrowseForShapeFileButton.HideImageWhenDisabled = true;
            this.m_BrowseForShapeFileButton.HorizontalImageOverlapWithText = 1;
            this.m_BrowseForShapeFileButton.Image = null;
            this.m_BrowseForShapeFileButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_BrowseForShapeFileButton.InsideBorderMargin = 2;
            this.m_BrowseForShapeFileButton.Label = "Change ...";
            this.m_BrowseForShapeFileButton.Location = new System.Drawing.Point(121, 54);
            this.m_BrowseForShapeFileButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_BrowseForShapeFileButton.Name = "m_BrowseForShapeFileButton";
            this.m_BrowseForShapeFileButton.OrangeLook = false;
            this.m_BrowseForShapeFileButton.PressShift = 2;
            this.m_BrowseForShapeFileButton.Size = new System.Drawing.Size(80, 39);
            this.m_BrowseForShapeFileButton.TabIndex = 1;
            this.m_BrowseForShapeFileButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_BrowseForShapeFileButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_BrowseForShapeFileButton.Toggle = false;
            this.m_BrowseForShapeFileButton.UseButtonPressedBorderColour = true;
            this.m_BrowseForShapeFileButton.VerticalTextShift = 0;
            // 
            // m_ShapeFilePath
            // 
            this.m_ShapeFilePath.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_ShapeFilePath.BackColor = System.Drawing.Color.Black;
            this.m_ShapeFilePath.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_ShapeFilePath.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_ShapeFilePath.ForeColor = System.Drawing.Color.LightBlue;
            this.m_ShapeFilePath.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_ShapeFilePath.HighlightForeColor = System.Drawing.Color.Black;
            this.m_ShapeFilePath.HighlightOnUserModify = true;
            this.m_ShapeFilePath.Location = new System.Drawing.Point(56, 18);
            this.m_ShapeFilePath.Margin = new System.Windows.Forms.Padding(5);
            this.m_ShapeFilePath.MultilineSupportsEnter = false;
            this.m_ShapeFilePath.Name = "m_ShapeFilePath";
            this.m_ShapeFilePath.ReadOnly = true;
            this.m_ShapeFilePath.Size = new System.Drawing.Size(151, 26);
            this.m_ShapeFilePath.TabIndex = 0;
            this.m_ShapeFilePath.Text = "xxxxxx.sdm";
            this.m_ShapeFilePath.UserModified = false;
            // 
            // standardGroupBox4
            // 
            this.standardGroupBox4.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox4.Controls.Add(this.elementHost1);
            this.standardGroupBox4.Controls.Add(this.m_BrowseForShapeFileButton);
            this.standardGroupBox4.Controls.Add(this.standardLabel1);
            this.standardGroupBox4.Controls.Add(this.standardLabel2);
            this.standardGroupBox4.Controls.Add(this.m_ShapeFilePath);
            this.standardGroupBox4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox4.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox4.Location = new System.Drawing.Point(5, 108);
            this.standardGroupBox4.Name = "standardGroupBox4";
            this.standardGroupBox4.Size = new System.Drawing.Size(216, 204);
            this.standardGroupBox4.TabIndex = 3;
            this.standardGroupBox4.TabStop = false;
            this.standardGroupBox4.Text = "Shape Outline";
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(56, 115);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(80, 26);
            this.elementHost1.TabIndex = 4;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.m_customColorPicker;
            // 
            // standardLabel1
            // 
            this.standardLabel1.AutoSize = true;
            this.standardLabel1.BackColor = System.Drawing.Color.Black;
            this.standardLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel1.Location = new System.Drawing.Point(8, 119);
            this.standardLabel1.Name = "standardLabel1";
            this.standardLabel1.Size = new System.Drawing.Size(43, 15);
            this.standardLabel1.TabIndex = 9;
            this.standardLabel1.Text = "Colour";
            // 
            // standardLabel3
            // 
            this.standardLabel3.AutoSize = true;
            this.standardLabel3.BackColor = System.Drawing.Color.Black;
            this.standardLabel3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel3.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel3.Location = new System.Drawing.Point(19, 79);
            this.standardLabel3.Name = "standardLabel3";
            this.standardLabel3.Size = new System.Drawing.Size(61, 15);
            this.standardLabel3.TabIndex = 10;
            this.standardLabel3.Text = "Starboard";
            // 
            // standardLabel5
            // 
            this.standardLabel5.AutoSize = true;
            this.standardLabel5.BackColor = System.Drawing.Color.Black;
            this.standardLabel5.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel5.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel5.Location = new System.Drawing.Point(28, 115);
            this.standardLabel5.Name = "standardLabel5";
            this.standardLabel5.Size = new System.Drawing.Size(52, 15);
            this.standardLabel5.TabIndex = 11;
            this.standardLabel5.Text = "Forward";
            // 
            // VehiclePropertyShape
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.standardGroupBox4);
            this.Controls.Add(this.standardGroupBox2);
            this.Controls.Add(this.standardGroupBox3);
            this.Name = "VehiclePropertyShape";
            this.standardGroupBox2.ResumeLayout(false);
            this.standardGroupBox2.PerformLayout();
            this.standardGroupBox3.ResumeLayout(false);
            this.standardGroupBox3.PerformLayout();
            this.standardGroupBox4.ResumeLayout(false);
            this.standardGroupBox4.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
