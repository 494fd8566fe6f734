/*
 * Shows one alarm's details and its state history in a Windows Forms user control. PopulateDetails
 * fills the value labels, the severity icon and the read-only text boxes, and works out the help
 * path. The help path is kept in m_URL so the link click handler can open it later.
 * PopulateAlarmHistory rebuilds the XPTable grid from logged state changes, and UpdateAlarmState
 * changes only the state text. On dispose, every child control is collected depth first and
 * disposed one at a time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.Diagnostics;

namespace Ixmebex.UITools
{
    public class AlarmPropertiesControl : UserControl
    {
        #region Member variables

        /// <summary>
        /// Help path for the alarm shown last, or empty when it has none; PopulateDetails writes it
        /// and the link click handler reads it.
        /// </summary>
        private string m_URL = string.Empty;
        private System.ComponentModel.IContainer components;
        private Label lblProperties;
        private Label lblDateTime;
        private Label lblSeverity;
        private Label lblStatus;
        private Label lblSource;
        private Label lblCategory;
        private Label lblSummary;
        private TextBox txtSummary;
        private Label lblDescription;
        private TextBox txtDescription;
        private Label lblSolution;
        private LinkLabel llSolution;
        private Label lblDateTimeValue;
        private Label lblSeverityValue;
        private Label lblStatusValue;
        private Label lblSourceValue;
        private Label lblCategoryValue;
        private PictureBox pbAlarmSeverity;
        private Label lblNoURLSolution;
        private Label lblAlarmHistory; 
        private XPTable.Models.ColumnModel columnModel1;
        private XPTable.Models.TextColumn colDateTime;
        private XPTable.Models.TextColumn colFrom;
        private XPTable.Models.TextColumn colTo;
        private XPTable.Models.TableModel tableModel1;
        private XPTable.Models.Table tbHistory;
        private ImageList imageListSeverity;     

        /// <summary>
        /// Scratch list used only during a dispose pass: DisposeRecursive fills it and
        /// DisposeControls empties it.
        /// </summary>
        private List<Control> m_ToBeDisposed = new List<Control>();

        #endregion

        public AlarmPropertiesControl()
        {
            InitializeComponent();

            // The notice takes the link's position, so whichever of the two is visible appears in
            // the same place, whatever position the designer gave it.
            lblNoURLSolution.Location = llSolution.Location;
            Image critical = Ixmebex.UIControls.ImageProvider.GetCriticalAlarmImage(Ixmebex.UIControls.ImageProvider.ImageSize.Size16);
            Image major = Ixmebex.UIControls.ImageProvider.GetMajorAlarmImage(Ixmebex.UIControls.ImageProvider.ImageSize.Size16);
            Image minor = Ixmebex.UIControls.ImageProvider.GetMinorAlarmImage(Ixmebex.UIControls.ImageProvider.ImageSize.Size16);
            // The order of adding fixes the indices PopulateDetails uses: 0 critical, 1 major, 2
            // minor.
            imageListSeverity.Images.Add(critical);
            imageListSeverity.Images.Add(major);
            imageListSeverity.Images.Add(minor);
        }

        #region Event handlers

        private void llSolution_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The link might point to a file directly
            ProcessStartInfo startInfo = new ProcessStartInfo("iexplore.exe");
            // Quotes are stripped from the path before it is wrapped in quotes, so a path with
            // spaces such as C:\My Docs\a.htm is passed as one argument.
            startInfo.Arguments = "\"" + m_URL.Replace("\"", string.Empty) + "\"";
            using (Process.Start(startInfo)) { }
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Returns the short name of an alarm's state.
        /// </summary>
        /// <param name="state">
        /// eState - state of the Alarm
        ///</param>
        private string GetShortNameForState(Ixmebex.AlarmModel.eState state)
        {
            string shortName = string.Empty;
            // Only Acknowledged is shortened, to "Ack"; every other state shows its enum name, so
            // Unacknowledged stays "Unacknowledged".
            switch (state)
            {
                case Ixmebex.AlarmModel.eState.Acknowledged:
                    shortName = "Ack";
                    break;
                default:
                    shortName = state.ToString();
                    break;
            }
            return shortName;
        }

        /// <summary>
        /// We override .NET lifetime service to infinite timeout because of our architecture as it was initially designed
        /// for WCF-like services, hence the remoting timeout problems
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        #endregion

        #region Public methods

        public void PopulateDetails(Ixmebex.AlarmModel.IAlarm alarm, string sourceName, Ixmebex.Helpers.CommonTime commonTime)
        {
            // The date comes out as year, the current culture's abbreviated month name and day,
            // then two spaces and 24-hour time; history rows use the same format.
            lblDateTimeValue.Text = commonTime.ToString("yyyy' 'MMM' 'dd  HH':'mm':'ss", DateTimeFormatInfo.CurrentInfo);
            lblDateTimeValue.Visible = true;

            // Populate the severity icon and label status
            switch (alarm.Severity)
            {
                case Ixmebex.AlarmModel.eSeverity.Critical:
                    pbAlarmSeverity.Image = imageListSeverity.Images[0];
                    break;
                case Ixmebex.AlarmModel.eSeverity.High:
                    pbAlarmSeverity.Image = imageListSeverity.Images[1];
                    break;
                // Any severity other than Critical or Major, including values not listed here,
                // gets the minor icon.
                default:
                    pbAlarmSeverity.Image = imageListSeverity.Images[2];
                    break;
            }

            lblSeverityValue.Text = alarm.Severity.ToString();
            lblSeverityValue.Visible = true;

            lblStatusValue.Text = alarm.State.ToString();
            lblStatusValue.Visible = true;

            lblSourceValue.Text = sourceName;
            lblSourceValue.Visible = true;

            // A null category shows "Unknown"; the summary and description are assigned as they
            // are.
            lblCategoryValue.Text = (alarm.Category != null) ? alarm.Category.ToString() : "Unknown";
            lblCategoryValue.Visible = true;

            txtSummary.Text = alarm.Summary;
            txtDescription.Text = alarm.Description;

            // URL must not be null here, because its Length is read directly.
            if (alarm.URL.Length == 0)
            {
                // Clearing m_URL along with hiding the link keeps the previous alarm's path from
                // being opened.
                m_URL = string.Empty;
                llSolution.Visible = false;
                lblNoURLSolution.Visible = true;
            }
            else
            {

                // A path containing \Documentation\ is placed under the private folder. For
                // example, \Documentation\x.htm becomes the private folder path followed by
                // \Ixmebex\, then InstallName, then \Documentation\x.htm. Any other value is used
                // unchanged.
                if (alarm.URL.Contains("\\Documentation\\"))
                    m_URL = Ixmebex.Helpers.FolderHelper.GetPrivateFolderPath() + "\\Ixmebex\\" +
                                               ProductSettings.InstallName + alarm.URL;
                else
                    m_URL = alarm.URL;

                lblNoURLSolution.Visible = false;
                llSolution.Visible = true;
            }
        }

        /// <summary>
        /// Updates the displayed alarm state
        /// </summary>
        public void UpdateAlarmState(Ixmebex.AlarmModel.eState newAlarmState)
        {
            // Only the state text changes; the history table and the other fields stay as they are
            // until they are populated again.
            lblStatusValue.Text = newAlarmState.ToString();
        }

        public void PopulateAlarmHistory(List<Ixmebex.Observations.ILoggerDataItem> dataItems)
        {
            // Rows and selections are cleared first, so each call replaces the table; an empty
            // list leaves it empty.
            tableModel1.Rows.Clear();
            tableModel1.Selections.Clear();

            foreach (Ixmebex.Observations.ILoggerDataItem item in dataItems)
            {
                // The cast gives null for an item that is not a state change, and stateChange is
                // used below without a check, so every item must carry an IAlarmStateChange.
                Ixmebex.AlarmModel.IAlarmStateChange stateChange = item.DataItem as Ixmebex.AlarmModel.IAlarmStateChange;
                XPTable.Models.Row tRow = new XPTable.Models.Row();

                // create the 3 cells of each row
                XPTable.Models.Cell tDate = new XPTable.Models.Cell();
                XPTable.Models.Cell tFrom = new XPTable.Models.Cell();
                XPTable.Models.Cell tTo = new XPTable.Models.Cell();

                // populate the text values of each cell             
                tDate.Text = item.CommonTime.ToString("yyyy' 'MMM' 'dd  HH':'mm':'ss", DateTimeFormatInfo.CurrentInfo);
                tDate.Editable = false;
                tFrom.Editable = false;
                tTo.Editable = false;
                // A change into Unacknowledged leaves From blank and shows only the new state.
                // Every other change fills both cells, so a change from Acknowledged shows "Ack"
                // under From.
                if (stateChange.NewState == Ixmebex.AlarmModel.eState.Active)
                {
                    tFrom.Text = "";
                    tTo.Text = GetShortNameForState(stateChange.NewState);
                }
                else
                {
                    tFrom.Text = GetShortNameForState(stateChange.PreviousState);
                    tTo.Text = GetShortNameForState(stateChange.NewState);
                }

                // The cell order must match the column order: date, from, to.
                tRow.Cells.AddRange(new XPTable.Models.Cell[] { tDate, tFrom, tTo });

                // Add row to the table model                            
                tableModel1.Rows.Add(tRow);
            }
        }
        #endregion

        #region Dispose methods

        /// <summary>
        /// Clears all controls referenced on the UserControl (and removes all references from this application)
        /// </summary>
        private void DisposeControls()
        {
            // The list is cleared before and after the pass, so it holds no control references
            // outside disposal.
            m_ToBeDisposed.Clear();

            // Children are added before their parents, so nested controls are disposed before the
            // controls that contain them.
            DisposeRecursive(Controls);

            foreach (Control ctl in m_ToBeDisposed)
            {
                try
                {
                    // An exception from one control is swallowed so the remaining controls are
                    // still disposed.
                    ctl.Dispose();
                }
                catch (Exception)
                {
                }
            }

            m_ToBeDisposed.Clear();
        }

        /// <summary>
        /// Recursively disposes of all controls with the UserControl
        /// </summary>
        private void DisposeRecursive(Control.ControlCollection collection)
        {
            // This is a post-order walk: a control's whole subtree goes into the list before the
            // control itself.
            foreach (Control control in collection)
            {
                if ((control.Controls != null) && (control.Controls.Count > 0))
                {
                    DisposeRecursive(control.Controls);
                }

                m_ToBeDisposed.Add(control);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // The components container owns imageListSeverity, so disposing it here releases
                // the severity images.
                components.Dispose();
            }

            if (disposing)
            {
                // This runs before base.Dispose, while the Controls collection still holds every
                // child.
                DisposeControls();
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblProperties = new Label();
            this.lblDateTime = new Label();
            this.lblSeverity = new Label();
            this.lblStatus = new Label();
            this.lblSource = new Label();
            this.lblCategory = new Label();
            this.lblSummary = new Label();
            this.txtSummary = new TextBox();
            this.lblDescription = new Label();
            this.txtDescription = new TextBox();
            this.lblSolution = new Label();
            this.llSolution = new LinkLabel();
            this.lblDateTimeValue = new Label();
            this.lblSeverityValue = new Label();
            this.lblStatusValue = new Label();
            this.lblSourceValue = new Label();
            this.lblCategoryValue = new Label();
            this.pbAlarmSeverity = new PictureBox();
            this.lblNoURLSolution = new Label();
            this.lblAlarmHistory = new Label();
            this.columnModel1 = new XPTable.Models.ColumnModel();
            this.colDateTime = new XPTable.Models.TextColumn();
            this.colFrom = new XPTable.Models.TextColumn();
            this.colTo = new XPTable.Models.TextColumn();
            this.tableModel1 = new XPTable.Models.TableModel();
            this.tbHistory = new XPTable.Models.Table();
            this.imageListSeverity = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pbAlarmSeverity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbHistory)).BeginInit();
            this.SuspendLayout();
            // 
            // lblProperties
            // 
            this.lblProperties.AutoSize = true;
            this.lblProperties.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.0F);
            this.lblProperties.Location = new System.Drawing.Point(-3, 0);
            this.lblProperties.Name = "lblProperties";
            this.lblProperties.Size = new System.Drawing.Size(164, 15);
            this.lblProperties.TabIndex = 0;
            this.lblProperties.Text = "Properties for selected alarm";
            // 
            // lblDateTime
            // 
            this.lblDateTime.AutoSize = true;
            this.lblDateTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.0F);
            this.lblDateTime.Location = new System.Drawing.Point(-3, 25);
            this.lblDateTime.Name = "lblDateTime";
            this.lblDateTime.Size = new System.Drawing.Size(73, 15);
            this.lblDateTime.TabIndex = 1;
            this.lblDateTime.Text = "Date / Time:";
            // 
            // lblSeverity
            // 
            this.lblSeverity.AutoSize = true;
            this.lblSeverity.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.0F);
            this.lblSeverity.Location = new System.Drawing.Point(-3, 48);
            this.lblSeverity.Name = "lblSeverity";
            this.lblSeverity.Size = new System.Drawing.Size(49, 15);
            this.lblSeverity.TabIndex = 2;
            this.lblSeverity.Text = "Severity";
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.0F);
            this.lblStatus.Location = new System.Drawing.Point(-3, 71);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(35, 15);
            this.lblStatus.TabIndex = 3;
            this.lblStatus.Text = "State";
            // 
            // lblSource
            // 
            this.lblSource.AutoSize = true;
            this.lblSource.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.0F);
            this.lblSource.Location = new System.Drawing.Point(-3, 94);
            this.lblSource.Name = "lblSource";
            this.lblSource.Size = new System.Drawing.Size(46, 15);
            this.lblSource.TabIndex = 4;
            this.lblSource.Text = "Source";
            // 
            // lblCategory
            // 
            this.lblCategory.AutoSize = true;
            this.lblCategory.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.0F);
            this.lblCategory.Location = new System.Drawing.Point(-3, 117);
            this.lblCategory.Name = "lblCategory";
            this.lblCategory.Size = new System.Drawing.Size(55, 15);
            this.lblCategory.TabIndex = 5;
            this.lblCategory.Text = "Category";
            // 
            // lblSummary
            // 
            this.lblSummary.AutoSize = true;
            this.lblSummary.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.0F);
            this.lblSummary.Location = new System.Drawing.Point(-3, 139);
            this.lblSummary.Name = "lblSummary";
            this.lblSummary.Size = new System.Drawing.Size(60, 15);
            this.lblSummary.TabIndex = 6;
            this.lblSummary.Text = "Summary";
            // 
            // txtSummary
            // 
            this.txtSummary.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtSummary.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.0F);
            this.txtSummary.Location = new System.Drawing.Point(0, 157);
            this.txtSummary.Multiline = true;
            this.txtSummary.Name = "txtSummary";
            this.txtSummary.ReadOnly = true;
            this.txtSummary.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtSummary.Size = new System.Drawing.Size(264, 48);
            this.txtSummary.TabIndex = 7;
            // 
            // lblDescription
            // 
            this.lblDescription.AutoSize = true;
            this.lblDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.0F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDescription.Location = new System.Drawing.Point(-3, 206);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(69, 15);
            this.lblDescription.TabIndex = 8;
            this.lblDescription.Text = "Description";
            // 
            // txtDescription
            // 
            this.txtDescription.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.0F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtDescription.Location = new System.Drawing.Point(0, 224);
            this.txtDescription.Multiline = true;
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.ReadOnly = true;
            this.txtDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtDescription.Size = new System.Drawing.Size(264, 172);
            this.txtDescription.TabIndex = 9;
            // 
            // lblSolution
            // 
            this.lblSolution.AutoSize = true;
            this.lblSolution.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.0F);
            this.lblSolution.Location = new System.Drawing.Point(-2, 414);
            this.lblSolution.Name = "lblSolution";
            this.lblSolution.Size = new System.Drawing.Size(52, 15);
            this.lblSolution.TabIndex = 10;
            this.lblSolution.Text = "Solution";
            // 
            // llSolution
            // 
            this.llSolution.AutoSize = true;
            this.llSolution.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.0F);
            this.llSolution.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.llSolution.Location = new System.Drawing.Point(52, 414);
            this.llSolution.Name = "llSolution";
            this.llSolution.Size = new System.Drawing.Size(178, 15);
            this.llSolution.TabIndex = 11;
            this.llSolution.TabStop = true;
            this.llSolution.Text = "View solution for this alarm type";
            this.llSolution.Visible = false;
            this.llSolution.LinkClicked += new LinkLabelLinkClickedEventHandler(this.llSolution_LinkClicked);
            // 
            // lblDateTimeValue
            // 
            this.lblDateTimeValue.AutoSize = true;
            this.lblDateTimeValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.0F);
            this.lblDateTimeValue.Location = new System.Drawing.Point(70, 25);
            this.lblDateTimeValue.Name = "lblDateTimeValue";
            this.lblDateTimeValue.Size = new System.Drawing.Size(96, 15);
            this.lblDateTimeValue.TabIndex = 12;
            this.lblDateTimeValue.Text = "Date/Time value";
            this.lblDateTimeValue.Visible = false;
            // 
            // lblSeverityValue
            // 
            this.lblSeverityValue.AutoSize = true;
            this.lblSeverityValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.0F);
            this.lblSeverityValue.Location = new System.Drawing.Point(88, 48);
            this.lblSeverityValue.Name = "lblSeverityValue";
            this.lblSeverityValue.Size = new System.Drawing.Size(81, 15);
            this.lblSeverityValue.TabIndex = 13;
            this.lblSeverityValue.Text = "Severity value";
            this.lblSeverityValue.Visible = false;
            // 
            // lblStatusValue
            // 
            this.lblStatusValue.AutoSize = true;
            this.lblStatusValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.0F);
            this.lblStatusValue.Location = new System.Drawing.Point(70, 71);
            this.lblStatusValue.Name = "lblStatusValue";
            this.lblStatusValue.Size = new System.Drawing.Size(73, 15);
            this.lblStatusValue.TabIndex = 14;
            this.lblStatusValue.Text = "Status value";
            this.lblStatusValue.Visible = false;
            // 
            // lblSourceValue
            // 
            this.lblSourceValue.AutoSize = true;
            this.lblSourceValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.0F);
            this.lblSourceValue.Location = new System.Drawing.Point(70, 94);
            this.lblSourceValue.Name = "lblSourceValue";
            this.lblSourceValue.Size = new System.Drawing.Size(78, 15);
            this.lblSourceValue.TabIndex = 15;
            this.lblSourceValue.Text = "Source value";
            this.lblSourceValue.Visible = false;
            // 
            // lblCategoryValue
            // 
            this.lblCategoryValue.AutoSize = true;
            this.lblCategoryValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.0F);
            this.lblCategoryValue.Location = new System.Drawing.Point(70, 117);
            this.lblCategoryValue.Name = "lblCategoryValue";
            this.lblCategoryValue.Size = new System.Drawing.Size(87, 15);
            this.lblCategoryValue.TabIndex = 16;
            this.lblCategoryValue.Text = "Category value";
            this.lblCategoryValue.Visible = false;
            // 
            // pbAlarmSeverity
            // 
            this.pbAlarmSeverity.Location = new System.Drawing.Point(70, 46);
            this.pbAlarmSeverity.Name = "pbAlarmSeverity";
            this.pbAlarmSeverity.Size = new System.Drawing.Size(16, 16);
            this.pbAlarmSeverity.TabIndex = 17;
            this.pbAlarmSeverity.TabStop = false;
            // 
            // lblNoURLSolution
            // 
            this.lblNoURLSolution.AutoSize = true;
            this.lblNoURLSolution.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.0F);
            this.lblNoURLSolution.ForeColor = System.Drawing.Color.Red;
            this.lblNoURLSolution.Location = new System.Drawing.Point(52, 399);
            this.lblNoURLSolution.Name = "lblNoURLSolution";
            this.lblNoURLSolution.Size = new System.Drawing.Size(202, 15);
            this.lblNoURLSolution.TabIndex = 18;
            this.lblNoURLSolution.Text = "No help file exists for this alarm type";
            this.lblNoURLSolution.Visible = false;
            // 
            // lblAlarmHistory
            // 
            this.lblAlarmHistory.AutoSize = true;
            this.lblAlarmHistory.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.0F);
            this.lblAlarmHistory.Location = new System.Drawing.Point(-3, 434);
            this.lblAlarmHistory.Name = "lblAlarmHistory";
            this.lblAlarmHistory.Size = new System.Drawing.Size(77, 15);
            this.lblAlarmHistory.TabIndex = 23;
            this.lblAlarmHistory.Text = "Alarm history";
            // 
            // columnModel1
            // 
            this.columnModel1.Columns.AddRange(new XPTable.Models.Column[] {
            this.colDateTime,
            this.colFrom,
            this.colTo});
            // 
            // colDateTime
            // 
            this.colDateTime.SortOrder = System.Windows.Forms.SortOrder.None;
            this.colDateTime.Text = "Date / Time";
            this.colDateTime.Width = 120;
            // 
            // colFrom
            // 
            this.colFrom.SortOrder = System.Windows.Forms.SortOrder.None;
            this.colFrom.Text = "From";
            this.colFrom.Width = 70;
            // 
            // colTo
            // 
            this.colTo.SortOrder = System.Windows.Forms.SortOrder.None;
            this.colTo.Text = "To";
            this.colTo.Width = 70;
            // 
            // tbHistory
            // 
            this.tbHistory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbHistory.BackColor = System.Drawing.Color.Black;
            this.tbHistory.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbHistory.ColumnModel = this.columnModel1;
            this.tbHistory.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbHistory.HeaderFont = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbHistory.ImageList = null;
            this.tbHistory.Location = new System.Drawing.Point(0, 450);
            this.tbHistory.Name = "tbHistory";
            this.tbHistory.Size = new System.Drawing.Size(264, 86);
            this.tbHistory.TabIndex = 24;
            this.tbHistory.TableModel = this.tableModel1;
            this.tbHistory.Text = "table1";
            // 
            // imageListSeverity
            // 
            this.imageListSeverity.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListSeverity.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListSeverity.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // AlarmPropertiesControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tbHistory);
            this.Controls.Add(this.lblAlarmHistory);
            this.Controls.Add(this.lblNoURLSolution);
            this.Controls.Add(this.pbAlarmSeverity);
            this.Controls.Add(this.lblCategoryValue);
            this.Controls.Add(this.lblSourceValue);
            this.Controls.Add(this.lblStatusValue);
            this.Controls.Add(this.lblSeverityValue);
            this.Controls.Add(this.lblDateTimeValue);
            this.Controls.Add(this.llSolution);
            this.Controls.Add(this.lblSolution);
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.txtSummary);
            this.Controls.Add(this.lblSummary);
            this.Controls.Add(this.lblCategory);
            this.Controls.Add(this.lblSource);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.lblSeverity);
            this.Controls.Add(this.lblDateTime);
            this.Controls.Add(this.lblProperties);
            this.Name = "AlarmPropertiesControl";
            this.Size = new System.Drawing.Size(264, 534);
            ((System.ComponentModel.ISupportInitialize)(this.pbAlarmSeverity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbHistory)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
