using Ixmebex.UIControls;

namespace Ixmebex.UI
{
    public partial class SubscriptionControlForm
    {
        /// <summary>
        ///     Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        ///     true if managed resources should be disposed; otherwise, false.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if ( disposing
                 && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SubscriptionControlForm));
            this.m_CheckedListBox = new System.Windows.Forms.CheckedListBox();
            this.m_SelectAllButton = new StandardButton();
            this.m_SelectNoneButton = new StandardButton();
            this.SuspendLayout();
            // 
            // m_CheckedListBox
            // 
            this.m_CheckedListBox.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom ) 
            | System.Windows.Forms.AnchorStyles.Left ) 
            | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.m_CheckedListBox.BackColor = System.Drawing.Color.Black;
            this.m_CheckedListBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_CheckedListBox.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9F );
            this.m_CheckedListBox.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.m_CheckedListBox.FormattingEnabled = true;
            this.m_CheckedListBox.Items.AddRange( new object[]
                                                   {
                                                       "Allow_MUI_NewAlarmsUpdateHandler", "Allow_MUI_ReferenceFrameAddedHandler", "Allow_MUI_ReferenceFrameDeletedHandler", "Allow_MUI_ReferenceFrameChangedHandler",
                                                       "Allow_MUI_ReferenceFrameParentChangedHandler", "Allow_MUI_ChartAcousticReferenceFramePositionChangedHandler",
                                                       "Allow_MUI_TextAcousticReferenceFramePositionChangedHandler", "Allow_MUI_ChartINSPassthroughReferenceFramePositionChangedHandler",
                                                       "Allow_MUI_TextINSPassthroughReferenceFramePositionChangedHandler", "Allow_MUI_INSDeviceObservationsHandler", "Allow_MUI_RawPitchRollHeadingChangedHandler",
                                                       "Allow_MUI_MeasuredRangesHandler", "Allow_MUI_TriggerInHandler", "Allow_MUI_JobNameChangedHandler", "Allow_MUI_JobStateChangedHandler",
                                                       "Allow_MUI_DualRedundantStateChangedHandler", "Allow_MUI_ActiveUserInterfaceChangeAcceptRejectHandler", "Allow_MUI_RequestPermissionToChangeActiveUserInterfaceHandler",
                                                       "Allow_MUI_AlarmStateChangesUpdateHandler", "Allow_LG_JobStateChangedHandler", "Allow_LG_JobUIDTreeChangedHandler", "Allow_LG_PositioningTreeChangesHandler",
                                                       "Allow_LG_VehicleObservationsHandler", "Allow_LG_DeviceObservationsHandler", "Allow_GeneralDeviceInstanceAddedEventHandler", "Allow_GeneralDeviceInstanceRemovedEventHandler",
                                                       "Allow_GeneralDevicePropertyChangedEventHandler", "Allow_SpecificDeviceCommunicationsEventHandler", "Allow_GeneralNewRangeObservationEventHandler",
                                                       "Allow_SpecificDeviceObservationsEventHandler", "Allow_SpecificDeviceObservationsExtendedEventHandler", "Allow_SpecificDevicePropertyChangedEventHandler",
                                                       "Allow_SpecificDeviceInstanceReadyEventHandler", "Allow_SpecificCommandSequenceStateChangedEventHandler", "Allow_SpecificTriggerInEventHandler",
                                                       "Allow_SpecificTimeStringEventHandler", "Allow_SpecificNavControllerPropertyChangedEventHandler", "Allow_SpecificRawPositionObservationsEventHandler",
                                                       "Allow_GeneralLatestSeverestAlarmsUpdateEventHandler", "Allow_GeneralEventManagerRxEventsEventHandler", "Allow_GeneraAlarmsUpdateEventHandler", "Allow_GeneraAlarmStateChangesEventHandler",
                                                       "Allow_GeneralJobUIDTreeChangedEventHandler", "Allow_GeneralJobStateChangedEventHandler", "Allow_GeneralJobNameChangedEventHandler",
                                                       "Allow_GeneralReferenceFrameManagerChangedEventHandler", "Allow_GeneralReferenceFramePositionChangedEventHandler", "Allow_GeneralReferenceFrameAddedEventHandler",
                                                       "Allow_GeneralReferenceFrameDeletedEventHandler", "Allow_GeneralReferenceFrameChangedEventHandler", "Allow_GeneralReferenceFrameParentChangedEventHandler",
                                                       "Allow_GeneralPositioningTreeUpdateEventHandler",
                                                       "Allow_SpecificReferenceFrameChangedEventHandler", "Allow_SpecificReferenceFrameParentChangedEventHandler", "Allow_SpecifcINSPassthroughReferenceFramePositionChangedEventHandler",
                                                       "Allow_GeneralSchedulerConfigChangedEventHandler"
                                                   } );
            this.m_CheckedListBox.Location = new System.Drawing.Point( 12, 10 );
            this.m_CheckedListBox.Name = "m_CheckedListBox";
            this.m_CheckedListBox.Size = new System.Drawing.Size( 524, 786 );
            this.m_CheckedListBox.TabIndex = 0;
            this.m_CheckedListBox.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler( this.m_CheckedListBox_ItemCheck );
            // 
            // m_SelectAllButton
            // 
            this.m_SelectAllButton.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.m_SelectAllButton.BackColor = System.Drawing.Color.Transparent;
            this.m_SelectAllButton.BorderWidth = 2;
            this.m_SelectAllButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_SelectAllButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 255 ) ) ) ), ( (int)( ( (byte)( 170 ) ) ) ), ( (int)( ( (byte)( 0 ) ) ) ) );
            this.m_SelectAllButton.Checked = false;
            this.m_SelectAllButton.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9F );
            this.m_SelectAllButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_SelectAllButton.HideImageWhenDisabled = false;
            this.m_SelectAllButton.HorizontalImageOverlapWithText = 0;
            this.m_SelectAllButton.Image = null;
            this.m_SelectAllButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_SelectAllButton.InsideBorderMargin = 2;
            this.m_SelectAllButton.Label = "Select All";
            this.m_SelectAllButton.Location = new System.Drawing.Point( 540, 10 );
            this.m_SelectAllButton.Margin = new System.Windows.Forms.Padding( 1 );
            this.m_SelectAllButton.Name = "m_SelectAllButton";
            this.m_SelectAllButton.PressShift = 2;
            this.m_SelectAllButton.Size = new System.Drawing.Size( 93, 34 );
            this.m_SelectAllButton.TabIndex = 1;
            this.m_SelectAllButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_SelectAllButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_SelectAllButton.Toggle = false;
            this.m_SelectAllButton.UseButtonPressedBorderColour = true;
            this.m_SelectAllButton.VerticalTextShift = 0;
            this.m_SelectAllButton.Click += new StandardButton.StandardButtonDelegate(this.m_SelectAllButton_Click);
            // 
            // m_SelectNoneButton
            // 
            this.m_SelectNoneButton.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.m_SelectNoneButton.BackColor = System.Drawing.Color.Transparent;
            this.m_SelectNoneButton.BorderWidth = 2;
            this.m_SelectNoneButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_SelectNoneButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 255 ) ) ) ), ( (int)( ( (byte)( 170 ) ) ) ), ( (int)( ( (byte)( 0 ) ) ) ) );
            this.m_SelectNoneButton.Checked = false;
            this.m_SelectNoneButton.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9F );
            this.m_SelectNoneButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_SelectNoneButton.HideImageWhenDisabled = false;
            this.m_SelectNoneButton.HorizontalImageOverlapWithText = 0;
            this.m_SelectNoneButton.Image = null;
            this.m_SelectNoneButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_SelectNoneButton.InsideBorderMargin = 2;
            this.m_SelectNoneButton.Label = "Select None";
            this.m_SelectNoneButton.Location = new System.Drawing.Point( 540, 46 );
            this.m_SelectNoneButton.Margin = new System.Windows.Forms.Padding( 1 );
            this.m_SelectNoneButton.Name = "m_SelectNoneButton";
            this.m_SelectNoneButton.PressShift = 2;
            this.m_SelectNoneButton.Size = new System.Drawing.Size( 93, 34 );
            this.m_SelectNoneButton.TabIndex = 1;
            this.m_SelectNoneButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_SelectNoneButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_SelectNoneButton.Toggle = false;
            this.m_SelectNoneButton.UseButtonPressedBorderColour = true;
            this.m_SelectNoneButton.VerticalTextShift = 0;
            this.m_SelectNoneButton.Click += new StandardButton.StandardButtonDelegate(this.m_SelectNoneButton_Click);
            // 
            // SubscriptionControlForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size( 643, 812 );
            this.Controls.Add( this.m_SelectNoneButton );
            this.Controls.Add( this.m_SelectAllButton );
            this.Controls.Add( this.m_CheckedListBox );
            this.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SubscriptionControlForm";
            this.Text = "Subscription Control";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler( this.SubscriptionControlForm_FormClosing );
            this.ResumeLayout( false );
        }

        #endregion

        private System.Windows.Forms.CheckedListBox m_CheckedListBox;
        private StandardButton m_SelectAllButton;
        private StandardButton m_SelectNoneButton;
    }
}
