using Ixmebex.Helpers;
using Ixmebex.Time;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.LoggerUI
{
    public class LogFileControl : UserControl
    {
        #region Member Variables

        private IContainer components = null;
        private ITimeProvider m_TimeProvider;
        private int m_nFirstSelectedItem = -1;
        private bool m_bIsExpanded = false;

        private CommonTime m_From = CommonTime.MaxValue;
        private CommonTime m_To = CommonTime.MinValue;
        private long m_nEventsTotal = 0;
        private long m_nAlarmsTotal = 0;
        private long m_nAcousticObsTotal = 0;
        private long m_nNonAcousticObsTotal = 0;
        private long m_nPositionEstimatesTotal = 0;
        private int m_nJobSavesTotal = 0;

        #endregion

        #region Constructors

        public LogFileControl()
        {
            InitializeComponent();
        }

        #endregion

        #region General

        public bool IsExpanded
        {
            get => m_bIsExpanded;
            set
            {
                m_bIsExpanded = value;
                UpdateExpandLabel();
            }
        }

        #endregion

        #region Event Declarations

        public delegate void BooleanDelegateHandler(bool isConditionTrue);
        public event BooleanDelegateHandler ExpandedChange = null;
        public event BooleanDelegateHandler ItemsSelected = null;

        #endregion

        #region Public Methods

        public void BeginListUpdate()
        {
            LogFilesListView.BeginUpdate();
        }

        public void AddItem(NLogger.Repository.IRepositoryDetails repository)
        {
            m_From = (repository.DTOpened < m_From && repository.DTOpened != CommonTime.MinValue) ? repository.DTOpened : m_From;
            m_To = CommonTime.MinValue;
            m_nEventsTotal = repository.Statistics != null ? m_nEventsTotal + repository.Statistics.EventsCount : m_nEventsTotal;
            m_nAlarmsTotal = repository.Statistics != null ? m_nAlarmsTotal + repository.Statistics.AlarmsCount : m_nAlarmsTotal;
            m_nAcousticObsTotal = repository.Statistics != null ? m_nAcousticObsTotal + repository.Statistics.AcousticObsCount : m_nAcousticObsTotal;
            m_nNonAcousticObsTotal = repository.Statistics != null ? m_nNonAcousticObsTotal + repository.Statistics.NonAcousticObsCount : m_nNonAcousticObsTotal;
            m_nPositionEstimatesTotal = repository.Statistics != null ? m_nPositionEstimatesTotal + repository.Statistics.PositionEstimatesCount : m_nPositionEstimatesTotal;
            m_nJobSavesTotal = repository.Statistics != null ? m_nJobSavesTotal + repository.Statistics.JobSavesCount : m_nJobSavesTotal;

            string status = "Closed";
            if (repository.DTOpened == CommonTime.MinValue)
            {
                status = "Next";
            }
            else if (repository.DTOpened != CommonTime.MinValue && repository.DTClosed == CommonTime.MinValue)
            {
                status = "Active";
            }

            var lvi = new ListViewItem(new string[]
                {repository.Name,
                    repository.DTOpened != CommonTime.MinValue ? repository.DTOpened.ToString("yyyy MMM dd  HH:mm:ss")
                                                        : status,
                    repository.DTClosed != CommonTime.MinValue ? repository.DTClosed.ToString("yyyy MMM dd  HH:mm:ss")
                                                        : status,
                    repository.Online ? "Y" : "N",
                    (repository.Statistics != null) ? repository.Statistics.EventsCount.ToString() : "?",
                    (repository.Statistics != null) ? repository.Statistics.AlarmsCount.ToString() : "?",
                    (repository.Statistics != null) ? repository.Statistics.AcousticObsCount.ToString() : "?",
                    (repository.Statistics != null) ? repository.Statistics.NonAcousticObsCount.ToString() : "?",
                    (repository.Statistics != null) ? repository.Statistics.PositionEstimatesCount.ToString() : "?",
                    (repository.Statistics != null) ? repository.Statistics.JobSavesCount.ToString() : "?"
                });

            lvi.Tag = repository;
            LogFilesListView.Items.AddRange(new ListViewItem[] { lvi });

            UpdateRunningTotal();
        }

        public void AddItems(List<NLogger.Repository.IRepositoryDetails> repositories)
        {
            LogFilesListView.Items.Clear();

            m_From = CommonTime.MaxValue;
            m_To = CommonTime.MinValue;
            m_nEventsTotal = 0;
            m_nAlarmsTotal = 0;
            m_nAcousticObsTotal = 0;
            m_nNonAcousticObsTotal = 0;
            m_nPositionEstimatesTotal = 0;
            m_nJobSavesTotal = 0;

            var arrLvi = new List<ListViewItem>();

            for (int i = repositories.Count; i > 0; --i)
            {
                var repository = repositories[i - 1];

                if (repository != null)
                {
                    string status = "Closed";
                    if (repository.DTOpened == CommonTime.MinValue)
                    {
                        status = "Next";
                    }
                    else if (repository.DTOpened != CommonTime.MinValue && repository.DTClosed == CommonTime.MinValue)
                    {
                        status = "Active";
                    }

                    var lvi = new ListViewItem(new string[]
                       {repository.Name,
                        repository.DTOpened != CommonTime.MinValue ? repository.DTOpened.ToString("yyyy MMM dd  HH:mm:ss")
                                                            : status,
                        repository.DTClosed != CommonTime.MinValue ? repository.DTClosed.ToString("yyyy MMM dd  HH:mm:ss")
                                                            : status,
                        repository.Online ? "Y" : "N",
                        (repository.Statistics != null) ? repository.Statistics.EventsCount.ToString() : "?",
                        (repository.Statistics != null) ? repository.Statistics.AlarmsCount.ToString() : "?",
                        (repository.Statistics != null) ? repository.Statistics.AcousticObsCount.ToString() : "?",
                        (repository.Statistics != null) ? repository.Statistics.NonAcousticObsCount.ToString() : "?",
                        (repository.Statistics != null) ? repository.Statistics.PositionEstimatesCount.ToString() : "?",
                        (repository.Statistics != null) ? repository.Statistics.JobSavesCount.ToString() : "?"
                       }); ;

                    lvi.Tag = repository;
                    arrLvi.Add(lvi);

                    m_From = (repository.DTOpened < m_From && repository.DTOpened != CommonTime.MinValue) ? repository.DTOpened : m_From;
                    m_To = CommonTime.MinValue;
                    m_nEventsTotal = repository.Statistics != null ? m_nEventsTotal + repository.Statistics.EventsCount : m_nEventsTotal;
                    m_nAlarmsTotal = repository.Statistics != null ? m_nAlarmsTotal + repository.Statistics.AlarmsCount : m_nAlarmsTotal;
                    m_nAcousticObsTotal = repository.Statistics != null ? m_nAcousticObsTotal + repository.Statistics.AcousticObsCount : m_nAcousticObsTotal;
                    m_nNonAcousticObsTotal = repository.Statistics != null ? m_nNonAcousticObsTotal + repository.Statistics.NonAcousticObsCount : m_nNonAcousticObsTotal;
                    m_nPositionEstimatesTotal = repository.Statistics != null ? m_nPositionEstimatesTotal + repository.Statistics.PositionEstimatesCount : m_nPositionEstimatesTotal;
                    m_nJobSavesTotal = repository.Statistics != null ? m_nJobSavesTotal + repository.Statistics.JobSavesCount : m_nJobSavesTotal;
                }
            }

            LogFilesListView.Items.AddRange(arrLvi.ToArray());
            UpdateRunningTotal();
        }

        public void UpdateItem(NLogger.Repository.IRepositoryDetails repository)
        {
            long evtDiff = 0;
            long almDiff = 0;
            long accObsDiff = 0;
            long nonAccObsDiff = 0;
            long posEstDiff = 0;
            int jobSaveDiff = 0;

            string status = "Closed";
            if (repository.DTOpened == CommonTime.MinValue)
            {
                status = "Next";
            }
            else if (repository.DTOpened != CommonTime.MinValue && repository.DTClosed == CommonTime.MinValue)
            {
                status = "Active";
            }

            bool bFoundItem = false;
            for (int i = 0; i < LogFilesListView.Items.Count && !bFoundItem; ++i)
            {
                ListViewItem lvi = LogFilesListView.Items[i];
                if (lvi.Text == repository.Name)
                {
                    // Update stats
                    if (repository.Statistics != null)
                    {
                        evtDiff = (lvi.SubItems[4].Text != "?") ? repository.Statistics.EventsCount - Convert.ToInt64(lvi.SubItems[4].Text) : repository.Statistics.EventsCount;
                        almDiff = (lvi.SubItems[5].Text != "?") ? repository.Statistics.AlarmsCount - Convert.ToInt64(lvi.SubItems[5].Text) : repository.Statistics.AlarmsCount;
                        accObsDiff = (lvi.SubItems[6].Text != "?") ? repository.Statistics.AcousticObsCount - Convert.ToInt64(lvi.SubItems[6].Text) : repository.Statistics.AcousticObsCount;
                        nonAccObsDiff = (lvi.SubItems[7].Text != "?") ? repository.Statistics.NonAcousticObsCount - Convert.ToInt64(lvi.SubItems[7].Text) : repository.Statistics.NonAcousticObsCount;
                        posEstDiff = (lvi.SubItems[8].Text != "?") ? repository.Statistics.PositionEstimatesCount - Convert.ToInt64(lvi.SubItems[8].Text) : repository.Statistics.PositionEstimatesCount;
                        jobSaveDiff = (lvi.SubItems[9].Text != "?") ? repository.Statistics.JobSavesCount - Convert.ToInt32(lvi.SubItems[9].Text) : repository.Statistics.JobSavesCount;
                    }

                    lvi.SubItems[1].Text = repository.DTOpened != CommonTime.MinValue ? repository.DTOpened.ToString("yyyy MMM dd  HH:mm:ss")
                                                                                      : status;
                    lvi.SubItems[2].Text = repository.DTClosed != CommonTime.MinValue ? repository.DTClosed.ToString("yyyy MMM dd  HH:mm:ss")
                                                                                     : status;
                    lvi.SubItems[3].Text = repository.Online ? "Y" : "N";


                    lvi.SubItems[4].Text = repository.Statistics != null ? repository.Statistics.EventsCount.ToString() : "?";
                    lvi.SubItems[5].Text = repository.Statistics != null ? repository.Statistics.AlarmsCount.ToString() : "?";
                    lvi.SubItems[6].Text = repository.Statistics != null ? repository.Statistics.AcousticObsCount.ToString() : "?";
                    lvi.SubItems[7].Text = repository.Statistics != null ? repository.Statistics.NonAcousticObsCount.ToString() : "?";
                    lvi.SubItems[8].Text = repository.Statistics != null ? repository.Statistics.PositionEstimatesCount.ToString() : "?";
                    lvi.SubItems[9].Text = repository.Statistics != null ? repository.Statistics.JobSavesCount.ToString() : "?";

                    bFoundItem = true;
                }
            }

            // Update our totals.
            m_From = (repository.DTOpened < m_From && repository.DTOpened != CommonTime.MinValue) ? repository.DTOpened : m_From;
            m_To = CommonTime.MinValue;
            m_nEventsTotal += evtDiff;
            m_nAlarmsTotal += almDiff;
            m_nAcousticObsTotal += accObsDiff;
            m_nNonAcousticObsTotal += nonAccObsDiff;
            m_nPositionEstimatesTotal += posEstDiff;
            m_nJobSavesTotal += jobSaveDiff;

            UpdateRunningTotal();
        }

        public void UpdateRunningTotal()
        {
            bool bFoundTotalItem = false;
            for (int i = 0; i < LogFilesListView.Items.Count && !bFoundTotalItem; ++i)
            {
                ListViewItem lvi = LogFilesListView.Items[i];
                if (lvi.Text == "Total")
                {
                    lvi.SubItems[1].Text = m_From.ToString("yyyy MMM dd  HH:mm:ss");
                    lvi.SubItems[2].Text = "Active";
                    lvi.SubItems[3].Text = "";
                    lvi.SubItems[4].Text = m_nEventsTotal.ToString();
                    lvi.SubItems[5].Text = m_nAlarmsTotal.ToString();
                    lvi.SubItems[6].Text = m_nAcousticObsTotal.ToString();
                    lvi.SubItems[7].Text = m_nNonAcousticObsTotal.ToString();
                    lvi.SubItems[8].Text = m_nPositionEstimatesTotal.ToString();
                    lvi.SubItems[9].Text = m_nJobSavesTotal.ToString();

                    bFoundTotalItem = true;
                }
            }
            if (!bFoundTotalItem)
            {
                var totalItem = new ListViewItem(new string[]
                {   "Total",
                    m_From.ToString("yyyy MMM dd  HH:mm:ss"),
                    "Active",
                    "",
                    m_nEventsTotal.ToString(),
                    m_nAlarmsTotal.ToString(),
                    m_nAcousticObsTotal.ToString(),
                    m_nNonAcousticObsTotal.ToString(),
                    m_nPositionEstimatesTotal.ToString(),
                    m_nJobSavesTotal.ToString()
                });
                LogFilesListView.Items.AddRange(new ListViewItem[] { totalItem });
            }
        }

        public void ClearItems()
        {
            try
            {
                LogFilesListView.Items.Clear();
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        public void EndListUpdate()
        {
            LogFilesListView.EndUpdate();
        }

        public List<NLogger.Repository.IRepositoryDetails> GetSelectedItems()
        {
            List<NLogger.Repository.IRepositoryDetails> repos = null;
            var itemCount = LogFilesListView.Items.Count;
            for (int i = 0; i < itemCount; i++)
            {
                if (LogFilesListView.Items[i].Selected)
                {
                    if (repos == null)
                        repos = new List<NLogger.Repository.IRepositoryDetails>();

                    repos.Add((NLogger.Repository.IRepositoryDetails)LogFilesListView.Items[i].Tag);
                }
            }
            return repos;
        }

        #endregion

        #region Private Methods

        private void ExpandCollapseCtrl_ExpandedChange(bool isExpanded)
        {
            if (isExpanded == false)
            {
                Online.Width = 0;
                EventCount.Width = 0;
                AlarmCount.Width = 0;
                AcousticObsCount.Width = 0;
                NonAcousticObsCount.Width = 0;
                PositionEstimatesCount.Width = 0;
                JobSavesCount.Width = 0;
            }
            else
            {
                Online.Width = 60;
                EventCount.Width = 70;
                AlarmCount.Width = 70;
                AcousticObsCount.Width = 110;
                NonAcousticObsCount.Width = 110;
                PositionEstimatesCount.Width = 110;
                JobSavesCount.Width = 90;
            }
        }

        private void ExpandPB_Click(object sender, EventArgs e)
        {
            if (Enabled == false) { return; }

            IsExpanded = !m_bIsExpanded;
            ExpandCollapseCtrl_ExpandedChange(IsExpanded);
            if (ExpandedChange != null)
            {
                ExpandedChange(m_bIsExpanded);
            }
        }

        private void UpdateExpandLabel()
        {
            ExpandPB.Label = m_bIsExpanded ? "‹‹" : "››";
        }

        #endregion

        #region LogFilesListView Event Handler

        private void LogFilesListView_MouseDown(object sender, MouseEventArgs e)
        {
            var point = new Point(e.X, e.Y);
            ListViewHitTestInfo info = LogFilesListView.HitTest(point);
            if (info != null && info.Item != null && info.Item.Text != "Total") // We don't want the Total item to have a hook point.
            {
                m_nFirstSelectedItem = info.Item.Index;
            }
            else
            {
                m_nFirstSelectedItem = -1;
            }
        }

        public void LogFilesListView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            bool bSelectItems = false;

            if (m_nFirstSelectedItem != -1)
            {
                for (int i = 0; i < LogFilesListView.Items.Count; ++i)
                {
                    string text = LogFilesListView.Items[i].SubItems[0].Text;

                    if (bSelectItems == false)
                    {
                        if (i >= m_nFirstSelectedItem)
                        {
                            string strDataStatus = LogFilesListView.Items[i].SubItems[2].Text;
                            if (strDataStatus != "Active" && strDataStatus != "Next" && text != "Total")
                            {
                                bSelectItems = true;
                            }
                            else
                            {
                                m_nFirstSelectedItem++;
                            }
                        }
                    }
                    if (text != "Total")
                    {
                        LogFilesListView.Items[i].Selected = bSelectItems;
                    }
                    else // Must be the running total!
                    {
                        LogFilesListView.Items[i].Selected = false;
                    }
                }
            }
            else
            {
                for (int i = 0; i < LogFilesListView.Items.Count; ++i)
                {
                    if (LogFilesListView.Items[i].SubItems[0].Text != "Total")
                    {
                        // false to clear the selection.
                        LogFilesListView.Items[i].Selected = bSelectItems;
                    }
                }
            }

            if (ItemsSelected != null)
            {
                ItemsSelected(bSelectItems);
            }
        }

        #endregion

        #region Additional Public Methods

        /// <summary>
        /// Toggles the state of the Expand Collapse Button.
        /// </summary>
        public void ExpandCtrl()
        {
            ExpandPB_Click(null, null);
        }

        public void Initialize(ITimeProvider itp)
        {
            m_TimeProvider = itp;
        }

        #endregion

        #region Designer Code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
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
            this.ExpandPB = new Ixmebex.UIControls.StandardButton();
            this.LogFilesListView = new System.Windows.Forms.ListView();
            this.LogName = new System.Windows.Forms.ColumnHeader();
            this.Opened = new System.Windows.Forms.ColumnHeader();
            this.Closed = new System.Windows.Forms.ColumnHeader();
            this.EventCount = new System.Windows.Forms.ColumnHeader();
            this.AlarmCount = new System.Windows.Forms.ColumnHeader();
            this.AcousticObsCount = new System.Windows.Forms.ColumnHeader();
            this.NonAcousticObsCount = new System.Windows.Forms.ColumnHeader();
            this.PositionEstimatesCount = new System.Windows.Forms.ColumnHeader();
            this.JobSavesCount = new System.Windows.Forms.ColumnHeader();
            this.EndColumn = new System.Windows.Forms.ColumnHeader();
            this.Online = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // ExpandPB
            // 
            this.ExpandPB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ExpandPB.BackColor = System.Drawing.Color.Transparent;
            this.ExpandPB.BorderWidth = 2;
            this.ExpandPB.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.ExpandPB.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.ExpandPB.Checked = false;
            this.ExpandPB.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ExpandPB.ForeColor = System.Drawing.Color.SteelBlue;
            this.ExpandPB.HideImageWhenDisabled = false;
            this.ExpandPB.HorizontalImageOverlapWithText = 0;
            this.ExpandPB.Image = null;
            this.ExpandPB.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.ExpandPB.InsideBorderMargin = 2;
            this.ExpandPB.Label = "››";
            this.ExpandPB.Location = new System.Drawing.Point(535, 2);
            this.ExpandPB.Margin = new System.Windows.Forms.Padding(1);
            this.ExpandPB.Name = "ExpandPB";
            this.ExpandPB.PressShift = 2;
            this.ExpandPB.Size = new System.Drawing.Size(33, 31);
            this.ExpandPB.TabIndex = 1;
            this.ExpandPB.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.ExpandPB.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.ExpandPB.Toggle = false;
            this.ExpandPB.UseButtonPressedBorderColour = true;
            this.ExpandPB.VerticalTextShift = 0;
            this.ExpandPB.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.ExpandPB_Click);
            // 
            // LogFilesListView
            // 
            this.LogFilesListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.LogFilesListView.BackColor = System.Drawing.Color.Black;
            this.LogFilesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.LogName,
            this.Opened,
            this.Closed,
            this.Online,
            this.EventCount,
            this.AlarmCount,
            this.AcousticObsCount,
            this.NonAcousticObsCount,
            this.PositionEstimatesCount,
            this.JobSavesCount,
            this.EndColumn});
            this.LogFilesListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LogFilesListView.ForeColor = System.Drawing.Color.SteelBlue;
            this.LogFilesListView.FullRowSelect = true;
            this.LogFilesListView.GridLines = true;
            this.LogFilesListView.HideSelection = false;
            this.LogFilesListView.Location = new System.Drawing.Point(3, 3);
            this.LogFilesListView.Name = "LogFilesListView";
            this.LogFilesListView.Size = new System.Drawing.Size(530, 235);
            this.LogFilesListView.TabIndex = 0;
            this.LogFilesListView.UseCompatibleStateImageBehavior = false;
            this.LogFilesListView.View = System.Windows.Forms.View.Details;
            this.LogFilesListView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LogFilesListView_MouseDown);
            this.LogFilesListView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.LogFilesListView_ItemSelectionChanged);
            // 
            // LogName
            // 
            this.LogName.Name = "Name";
            this.LogName.Text = "Name";
            this.LogName.Width = 140;
            // 
            // Opened
            // 
            this.Opened.Name = "Opened";
            this.Opened.Text = "Opened";
            this.Opened.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.Opened.Width = 180;
            // 
            // Closed
            // 
            this.Closed.Name = "Closed";
            this.Closed.Text = "Closed";
            this.Closed.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.Closed.Width = 180;
            // 
            // Online
            // 
            this.Online.DisplayIndex = 3;
            this.Online.Text = "Online";
            this.Online.Width = 0;
            // 
            // EventCount
            // 
            this.EventCount.DisplayIndex = 4;
            this.EventCount.Name = "Events";
            this.EventCount.Text = "Events";
            this.EventCount.Width = 0;
            // 
            // AlarmCount
            // 
            this.AlarmCount.DisplayIndex = 5;
            this.AlarmCount.Name = "Alarms";
            this.AlarmCount.Text = "Alarms";
            this.AlarmCount.Width = 0;
            // 
            // AcousticObsCount
            // 
            this.AcousticObsCount.DisplayIndex = 6;
            this.AcousticObsCount.Name = "Acoustic";
            this.AcousticObsCount.Text = "Acoustic";
            this.AcousticObsCount.Width = 0;
            // 
            // NonAcousticObsCount
            // 
            this.NonAcousticObsCount.DisplayIndex = 7;
            this.NonAcousticObsCount.Name = "NonAcoustic";
            this.NonAcousticObsCount.Text = "NonAcoustic";
            this.NonAcousticObsCount.Width = 0;
            // 
            // PositionEstimatesCount
            // 
            this.PositionEstimatesCount.DisplayIndex = 8;
            this.PositionEstimatesCount.Name = "Positions";
            this.PositionEstimatesCount.Text = "Positions";
            this.PositionEstimatesCount.Width = 0;
            // 
            // JobSavesCount
            // 
            this.JobSavesCount.DisplayIndex = 9;
            this.JobSavesCount.Name = "JobSaves";
            this.JobSavesCount.Text = "Job Saves";
            this.JobSavesCount.Width = 0;
            // 
            // EndColumn
            // 
            this.EndColumn.DisplayIndex = 10;
            this.EndColumn.Text = "";
            this.EndColumn.Width = 0;
            // 
            // LogFileControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ExpandPB);
            this.Controls.Add(this.LogFilesListView);
            this.Size = new System.Drawing.Size(570, 240);
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.ListView LogFilesListView;
        private System.Windows.Forms.ColumnHeader LogName;
        private System.Windows.Forms.ColumnHeader Opened;
        private System.Windows.Forms.ColumnHeader Closed;
        private System.Windows.Forms.ColumnHeader Online;
        private System.Windows.Forms.ColumnHeader EventCount;
        private System.Windows.Forms.ColumnHeader AlarmCount;
        private System.Windows.Forms.ColumnHeader AcousticObsCount;
        private System.Windows.Forms.ColumnHeader NonAcousticObsCount;
        private System.Windows.Forms.ColumnHeader PositionEstimatesCount;
        private System.Windows.Forms.ColumnHeader JobSavesCount;
        private System.Windows.Forms.ColumnHeader EndColumn;
        private Ixmebex.UIControls.StandardButton ExpandPB;

        private void lv_DrawColumnHdr(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            //Take formatting information from original columns
            using (StringFormat sf = new StringFormat())
            {
                switch (e.Header.TextAlign)
                {
                    case HorizontalAlignment.Right: sf.Alignment = StringAlignment.Far; break;
                    case HorizontalAlignment.Center: sf.Alignment = StringAlignment.Center; break;
                }

                sf.Trimming = StringTrimming.EllipsisCharacter;
                sf.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip;

                //Background
                if (e.ColumnIndex == LogFilesListView.Columns.Count - 1)
                {
                    Rectangle r = new Rectangle(e.Bounds.Right, e.Bounds.Top, this.Bounds.Right - e.Bounds.Right - 4, e.Bounds.Height);
                    e.Graphics.FillRectangle(Brushes.Black, r);
                }
                e.Graphics.FillRectangle(Brushes.Black, e.Bounds);

                Rectangle b = e.Bounds;
                b.Width -= 1;
                b.Height -= 1;
                e.Graphics.DrawRectangle(SystemPens.ControlDarkDark, b);

                //3D borders
                b.Width -= 1;
                b.Height -= 1;
                e.Graphics.DrawLine(SystemPens.ControlLightLight, b.X, b.Y, b.Right, b.Y);
                e.Graphics.DrawLine(SystemPens.ControlLightLight, b.X, b.Y, b.X, b.Bottom);
                e.Graphics.DrawLine(SystemPens.ControlDark, b.X + 1, b.Bottom, b.Right, b.Bottom);
                e.Graphics.DrawLine(SystemPens.ControlDark, b.Right, b.Y + 1, b.Right, b.Bottom);

                //Draw text
                e.Graphics.DrawString(e.Header.Text, this.LogFilesListView.Font, System.Drawing.Brushes.SteelBlue, e.Bounds, sf);
            }
        }

        private void lv_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
            if ((e.State & ListViewItemStates.Selected) != 0)
            {
                e.Graphics.FillRectangle(Brushes.Orange, e.Bounds);
                e.DrawFocusRectangle();
            }
            else
            {
                e.Graphics.FillRectangle(Brushes.Black, e.Bounds);
            }
        }

        private void lv_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            using (StringFormat sf = new StringFormat())
            {
                //Store the column text alignment, letting it default to Left if it has not been set to Center or Right.
                switch (e.Header.TextAlign)
                {
                    case HorizontalAlignment.Right: sf.Alignment = StringAlignment.Far; break;
                    case HorizontalAlignment.Center: sf.Alignment = StringAlignment.Center; break;
                }

                //Draw the text for a sub item
                if ((e.ItemState & ListViewItemStates.Selected) != 0)
                {
                    e.Graphics.DrawString(e.SubItem.Text, this.LogFilesListView.Font, Brushes.Black, e.Bounds, sf);
                }
                else
                {
                    e.Graphics.DrawString(e.SubItem.Text, this.LogFilesListView.Font, Brushes.SteelBlue, e.Bounds, sf);
                }
            }
        }
        #endregion
    }
}
