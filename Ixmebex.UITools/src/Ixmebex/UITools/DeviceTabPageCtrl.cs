/*
 * Hosts one device's live communications log inside a tab, using a WinForms FastCommsView on
 * Windows 7 or later and a WPF QuickListControl in an ElementHost otherwise. The platform flag is
 * fixed in the constructor, only the matching view is ever created, and every member branches on
 * that flag to reach it. Subscribe registers one handler for both communications and observation
 * events on the hub. That handler marshals each batch onto the UI thread, filters it by the view's
 * current source mode and formats payload bytes as hex or ASCII before appending lines. View
 * settings round-trip through XML attributes, and colours are refreshed on load and on day/night
 * changes.
 */
using System;
using System.Windows.Forms;
using Ixmebex.Helpers;
using Ixmebex.UIControls;
using Ixmebex.Generic.DataTypes.Primitives;
using System.Windows.Forms.Integration;
using Ixmebex.Time;
using System.Xml;
using Ixmebex.UID;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.UI;
using System.Collections.Generic;
using Ixmebex.Observations;
using Ixmebex.Colours;

namespace Ixmebex.UITools
{
	//---------------------------------------------------------
	// Wrapper class to export tabbed pages in NavTabControl
	//---------------------------------------------------------
	public class DeviceTabPageCtrl : BaseUserControl
	{
		// Windows XP control for this device tabbed view
        private ElementHost m_XPQuickListElementHost;
        /// <summary>
        /// Created only when the flag is false; on Windows 7 or later this and
        /// m_XPQuickListElementHost stay null.
        /// </summary>
        private QuickListControl m_XPQuickListControl;
		
		// Windows 7 control for this device tabbed view
		private FastCommsView m_W7FastCommsView;

		// UID associated with this tabbed view
		private DeviceUID m_UID;
        /// <summary>
        /// Plain storage for the device UID; nothing else in this class reads or writes m_UID.
        /// </summary>
        public DeviceUID UID
        {
            get { return m_UID; }
            set { m_UID = value; }
        }

        // Device associated with this tabbed view
        private IDevice m_Device;

	    // Time Provider to use - needed for the communications note item to create new CommonTime objects etc
	    private ITimeProvider m_TimeProvider;

        // Flag that specifies what type of windows the software is running on (or is to run on)
        private bool m_bWindows7;

	    // Higher level subscription hub that is accesses to control raw comms received data
        private BaseUISubscriptionHub m_BaseUISubscriptionHub;

        // Designer components container
        private System.ComponentModel.IContainer components;
		
        //-------------------------------------------------------
	    // Accessors
        //-------------------------------------------------------
		public string TabName
		{
			// Reads the name from whichever view LoadCommsViewControl created, so it must not be
			// used before that call.
			get
			{
				if (m_bWindows7)
				{
					return m_W7FastCommsView.TabName;
				}

                return m_XPQuickListControl.TabName;
            }
            
			// Writes straight through to the active view; this control keeps no copy of the name.
			set
			{
                if (m_bWindows7)
                {
                    m_W7FastCommsView.TabName = value;
                    // Returns early so the XP view, which is null on this path, is never touched.
                    return;
                }

                m_XPQuickListControl.TabName = value;
            }
		}

        //---------------------------------------------------------
        // Constructor
        //--------------------------------------------------------- 
        public DeviceTabPageCtrl(string tabName, ITimeProvider itp)
        {
            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //


            // Setup the Windows 7 flag so it can be used later by the CommsViewHandler function
            if (ProductSettings.Windows7orLater == true)
            {
                m_bWindows7 = true;
            }
            else
            {
                m_bWindows7 = false;
            }

            // The order matters: InitializeComponent sets the size and hooks Load,
            // LoadCommsViewControl then creates the view, and only after that can the TabName
            // setter dereference it.
            InitializeComponent();
            LoadCommsViewControl();
            // Goes through the property, which forwards the name to the newly created view.
            TabName = tabName;
        }

        //---------------------------------------------------------
        // Subscribe and UnSubscribe functions
        //---------------------------------------------------------
        public void Subscribe(BaseUISubscriptionHub hub, IDevice device, ITimeProvider itp)
        {
            //Save references
            m_BaseUISubscriptionHub = hub;
            m_Device                = device;
            // The provider passed to the constructor is not stored, so this is the first point
            // where m_TimeProvider holds a value.
            m_TimeProvider          = itp;

            if (m_bWindows7)
            {
                // Pushed to the view again here because at construction m_TimeProvider was still
                // unset, so LoadCommsViewControl handed the view a null provider.
                m_W7FastCommsView.TimeProvider = m_TimeProvider;
            }
            else
            {
                m_XPQuickListControl.TimeProvider = m_TimeProvider;
            }

            // Subscribe to device data events
            // Call Unsubscribe first, just in case control is being reused
            m_BaseUISubscriptionHub.UnSubscribeTo_DeviceCommunications(m_Device, RxCommsForDevice);
            // Both subscriptions use the same RxCommsForDevice delegate, so both must be removed.
            // Without this, calling Subscribe twice would deliver every event twice.
            m_BaseUISubscriptionHub.UnSubscribeTo_DeviceObservations(m_Device, RxCommsForDevice);

            // lower priority for comms data
            m_BaseUISubscriptionHub.SubscribeTo_DeviceCommunications(m_Device, RxCommsForDevice, 0L);

            // Observations are high priority so they can be handled separately/combined with other higher priority OTS events
            m_BaseUISubscriptionHub.SubscribeTo_DeviceObservations(m_Device, RxCommsForDevice, 100L);
        }

        /// <summary>
        /// Stops the XP worker thread before detaching from the hub, then lets the base class do
        /// its own cleanup.
        /// </summary>
        public override void UnSubscribe()
        {
            // Tell the running thead to terminate (XP only)
            if (m_bWindows7 == false)
            {
                // Only the XP QuickListControl runs a thread of its own; the Windows 7 view has
                // nothing to stop.
                m_XPQuickListControl.TerminateThead();
            }

            // Unscribe to the hub
            if (m_Device != null)
            {
                // Guarded by m_Device because the hub and device are only set by Subscribe. If
                // Subscribe never ran, m_BaseUISubscriptionHub is also null.
                m_BaseUISubscriptionHub.UnSubscribeTo_DeviceCommunications(m_Device, RxCommsForDevice);
                m_BaseUISubscriptionHub.UnSubscribeTo_DeviceObservations(m_Device, RxCommsForDevice);
            }

            // Call the base class UnSubscribe function
			base.UnSubscribe();
        }

		//---------------------------------------------------------
		// Handles received data events from the subscribed device
		//---------------------------------------------------------
		public void RxCommsForDevice(object sender, IList<EventArgs> eaList)
		{
			// Shared target for both communications and observation events; a batch may hold
			// either kind of event args, and the view mode decides which ones are shown.
			try
			{
				// Hub events can arrive on a worker thread. The batch is re-posted asynchronously
				// to the control's UI thread and this same method runs again there, so the
				// publisher does not wait for drawing.
				if (FormHelper.InvokeRequired(this))
				{
					FormHelper.BeginInvoke(this, new BaseSuperDelegate(RxCommsForDevice), new object[] { sender, eaList });
				}
				else
				{
                    // Items are handled in list order so lines appear in the order they were
                    // published.
                    foreach (EventArgs e in eaList)
                    {
                        CommsViewHandler(e);                        
                    }
				}                
			}
			catch (Exception ex)
			{
				// The exception is logged and swallowed, so a bad item drops the rest of its batch
				// but never reaches the publisher.
				WindowsEvent.Log(ex);
			}
		}

        /// <summary>
        /// Builds exactly one view, docked to fill the control, with layout suspended so its
        /// properties are applied in one pass.
        /// </summary>
        private void LoadCommsViewControl()
        {
            SuspendLayout();

            if (m_bWindows7)
            {
                m_W7FastCommsView = new FastCommsView();
                m_W7FastCommsView.BackColor = System.Drawing.Color.Black;
                m_W7FastCommsView.Dock = System.Windows.Forms.DockStyle.Fill;
                m_W7FastCommsView.ForeColor = System.Drawing.Color.SteelBlue;
                m_W7FastCommsView.Location = new System.Drawing.Point(0, 0);
                m_W7FastCommsView.Name = "m_W7FastCommsView";
                m_W7FastCommsView.Size = new System.Drawing.Size(881, 671);
                m_W7FastCommsView.TabIndex = 0;
                // m_TimeProvider is normally still null at this point; Subscribe supplies the real
                // provider later.
                m_W7FastCommsView.TimeProvider = m_TimeProvider;

                Controls.Add(m_W7FastCommsView);
            }
            else
            {
                m_XPQuickListElementHost = new ElementHost();
                m_XPQuickListControl = new QuickListControl();
                m_XPQuickListControl.TimeProvider = m_TimeProvider;
                m_XPQuickListElementHost.Dock = DockStyle.Fill;
                m_XPQuickListElementHost.Location = new System.Drawing.Point(0, 0);
                m_XPQuickListElementHost.Name = "m_XPQuickListElementHost";
                m_XPQuickListElementHost.Size = new System.Drawing.Size(755, 288);
                m_XPQuickListElementHost.TabIndex = 0;
                m_XPQuickListElementHost.Text = "m_XPQuickListElementHost";
                // The WPF QuickListControl cannot be added to WinForms directly, so it becomes the
                // child of the ElementHost and the host is added instead.
                m_XPQuickListElementHost.Child = m_XPQuickListControl;
                
                Controls.Add(m_XPQuickListElementHost);
            }

            ResumeLayout();
        }

	    /// <summary>
	    /// Splits on the platform flag because the two views have separate enums and add methods.
	    /// </summary>
	    private void CommsViewHandler(EventArgs e)
	    {
	        if (m_bWindows7)
	        {
	            W7CommsViewHandler(e);
	        }
	        else
	        {
	            XPCommsViewHandler(e);
	        }
	    }

		
		/// <summary>
		/// The view's SourceMode acts as a filter: each mode accepts only one event args type, and
		/// anything else falls through with nothing added.
		/// </summary>
		private void XPCommsViewHandler(EventArgs e)
		{
            switch (m_XPQuickListControl.SourceMode)
            {
                //---------------------------------------------------------------
                // SouceFormat.Data mode
                // Display comms data payload
                //---------------------------------------------------------------                    
                case QuickListControl.SourceFormat.Raw:
                    {
                        DeviceCommunicationEventArgs deviceCommunication = e as DeviceCommunicationEventArgs;
                        if (deviceCommunication != null)
                        {

                            // The event itself chooses hex or ASCII through LogInHex; the view
                            // mode only decides which items are shown.
                            QuickListControl.DisplayFormat displayFormat = deviceCommunication.LogInHex ? QuickListControl.DisplayFormat.Hex : QuickListControl.DisplayFormat.ASCII;

                            DataComms[] dataComms = deviceCommunication.GetDataPayload();
                            if (dataComms != null)
                            {
                                //process each event in order
                                for (int i = 0; i < dataComms.Length; i++)
                                {

                                    // Payload times are converted through the time provider, so
                                    // Subscribe must have run before any data is shown here.
                                    CommonTime timestamp = m_TimeProvider.ConvertToCommonTime(dataComms[i].ReceivedTime);

                                    //Display raw data                                
                                    if (dataComms[i].Type == DataComms.CommsType.Raw)
                                    {
                                        // Data mode keeps only RxData entries. AppMessages keeps
                                        // Other entries, so each payload entry appears in at most
                                        // one of the two modes.
                                        string displayData = XPFormatForDisplay(displayFormat, dataComms[i].DataBytes, m_XPQuickListControl.SourceMode);
                                        // The direction flag is true only for Rx entries, which
                                        // lets the view tell received lines from sent ones.
                                        m_XPQuickListControl.AddItem(new TimeDataItem(timestamp, displayData, (dataComms[i].CommsDirection == DataComms.DataCommsDirection.Inbound)));
                                    }                                
                                }
                            }
                        }
                        break;
                    }

                //---------------------------------------------------------------
                // SouceFormat.AppMessages mode
                // Diplay only app messages
                //--------------------------------------------------------------- 
                case QuickListControl.SourceFormat.Decoded:
                    {
                        DeviceCommunicationEventArgs deviceCommunication = e as DeviceCommunicationEventArgs;
                        if (deviceCommunication != null)
                        {

                            QuickListControl.DisplayFormat displayFormat = deviceCommunication.LogInHex ? QuickListControl.DisplayFormat.Hex : QuickListControl.DisplayFormat.ASCII;

                            DataComms[] dataComms = deviceCommunication.GetDataPayload();
                            if (dataComms != null)
                            {
                                //process each event in order
                                for (int i = 0; i < dataComms.Length; i++)
                                {

                                    CommonTime timestamp = m_TimeProvider.ConvertToCommonTime(dataComms[i].ReceivedTime);

                                    //Display decoded data                                
                                    if (dataComms[i].Type == DataComms.CommsType.Decoded)
                                    {
                                        string displayData = XPFormatForDisplay(displayFormat, dataComms[i].DataBytes, m_XPQuickListControl.SourceMode);
                                        m_XPQuickListControl.AddItem(new TimeDataItem(timestamp, displayData, (dataComms[i].CommsDirection == DataComms.DataCommsDirection.Inbound)));
                                    }                                
                                }
                            }
                        }
                        break;
                    }


                
                //---------------------------------------------------------------
                // SouceFormat.Observations mode
                // Display observation events
                //---------------------------------------------------------------
                case QuickListControl.SourceFormat.Observation:
                    {                        
                        // Observation batches arrive as DeviceObservationEventArgs, which the two
                        // payload modes above ignore.
                        DeviceObservationEventArgs deviceObservation = e as DeviceObservationEventArgs;
                        if (deviceObservation != null)
                        {                         
                            //process each event in order
                            foreach (IDataItem observation in deviceObservation.DeviceObservations)
                            {
                                CommonTime timestamp = m_TimeProvider.ConvertToCommonTime(observation.TimeStamp);
                                // Each observation formats its own text against the converted
                                // timestamp and is always marked as received.
                                TimeDataItem timeDataItem = new TimeDataItem(timestamp, observation.ToString(timestamp), true);

                                m_XPQuickListControl.AddItem(timeDataItem);
                            }                            
                        }
                        break;
                    }
            }
		}

        /// <summary>
        /// Mirrors XPCommsViewHandler for FastCommsView, but it also passes each entry's Sequence
        /// to AddLine.
        /// </summary>
        private void W7CommsViewHandler(EventArgs e)
        {
            switch (m_W7FastCommsView.SourceMode)
            {
                //---------------------------------------------------------------
                // SouceFormat.Data mode
                // Display comms data payload
                //---------------------------------------------------------------                    
                case FastCommsView.SourceFormat.Raw:
                    {
                        DeviceCommunicationEventArgs deviceCommunication = e as DeviceCommunicationEventArgs;
                        if (deviceCommunication != null)
                        {

                            FastCommsView.DisplayFormat displayFormat = deviceCommunication.LogInHex ? FastCommsView.DisplayFormat.Hex : FastCommsView.DisplayFormat.ASCII;

                            DataComms[] dataComms = deviceCommunication.GetDataPayload();
                            if (dataComms != null)
                            {
                                //process each event in order
                                for (int i = 0; i < dataComms.Length; i++)
                                {

                                    //Display raw data                                
                                    if (dataComms[i].Type == DataComms.CommsType.Raw)
                                    {
                                        string displayData = W7FormatForDisplay(displayFormat, dataComms[i].DataBytes, m_W7FastCommsView.SourceMode);

                                        // The timestamp is converted inline here rather than held
                                        // in a local as in the other cases; the result is the same
                                        // DateTime.
                                        m_W7FastCommsView.AddLine(m_TimeProvider.ConvertToCommonTime(dataComms[i].ReceivedTime).DateTime, displayData, (dataComms[i].CommsDirection == DataComms.DataCommsDirection.Inbound) ? true : false, dataComms[i].Sequence);
                                    }                                
                                }
                            }
                        }
                        break;
                    }

                //---------------------------------------------------------------
                // SouceFormat.AppMessages mode
                // Diplay only app messages
                //--------------------------------------------------------------- 
                case FastCommsView.SourceFormat.Decoded:
                    {
                        DeviceCommunicationEventArgs deviceCommunication = e as DeviceCommunicationEventArgs;
                        if (deviceCommunication != null)
                        {

                            FastCommsView.DisplayFormat displayFormat = deviceCommunication.LogInHex ? FastCommsView.DisplayFormat.Hex : FastCommsView.DisplayFormat.ASCII;

                            DataComms[] dataComms = deviceCommunication.GetDataPayload();
                            if (dataComms != null)
                            {
                                //process each event in order
                                for (int i = 0; i < dataComms.Length; i++)
                                {

                                    CommonTime timestamp = m_TimeProvider.ConvertToCommonTime(dataComms[i].ReceivedTime);

                                    //Display decoded data                                
                                    if (dataComms[i].Type == DataComms.CommsType.Decoded)
                                    {
                                        string displayData = W7FormatForDisplay(displayFormat, dataComms[i].DataBytes, m_W7FastCommsView.SourceMode);
                                        // The Rx flag and Sequence come straight from the payload
                                        // entry, just as in Data mode.
                                        m_W7FastCommsView.AddLine(timestamp.DateTime, displayData, (dataComms[i].CommsDirection == DataComms.DataCommsDirection.Inbound) ? true : false, dataComms[i].Sequence);
                                    }                                
                                }
                            }
                        }
                        break;
                    }



                //---------------------------------------------------------------
                // SouceFormat.Observations mode
                // Display observation events
                //---------------------------------------------------------------
                case FastCommsView.SourceFormat.Observation:
                    {
                        DeviceObservationEventArgs deviceObservation = e as DeviceObservationEventArgs;
                        if (deviceObservation != null)
                        {
                            //process each event in order
                            foreach (IDataItem observation in deviceObservation.DeviceObservations)
                            {
                                CommonTime timestamp = m_TimeProvider.ConvertToCommonTime(observation.TimeStamp);
                                TimeDataItem timeDataItem = new TimeDataItem(timestamp, observation.ToString(timestamp), true);

                                // Observations have no payload sequence, so 0 is passed and they
                                // are always flagged as received.
                                m_W7FastCommsView.AddLine(timestamp.DateTime, observation.ToString(timestamp), true, 0);
                            }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Turns one payload's bytes into display text for FastCommsView, and it matches
        /// XPFormatForDisplay except that the hex letters here are lowercase.
        /// </summary>
        private string W7FormatForDisplay(FastCommsView.DisplayFormat displayFormat, byte[] receivedBytes, FastCommsView.SourceFormat eSourceFormat)
        {
            string hexData = String.Empty;
            if (displayFormat == FastCommsView.DisplayFormat.ASCII)
            {
                // A StringBuilder is used so the per-byte appends do not create a new string for
                // each byte.
                System.Text.StringBuilder dataForLogging = new System.Text.StringBuilder();
                foreach (byte data in receivedBytes)
                {
                    // For Received data, Filter data appropriateley if in ASCII or HEX mode
                    dataForLogging.Append((eSourceFormat == FastCommsView.SourceFormat.Raw) ? data.ConvertUnprintableAsciiForDisplay() : data.ConvertUnprintableToEmpty());
                }
                // Trim removes leading and trailing whitespace, such as line endings, from the
                // assembled text, so a payload that is all whitespace gives an empty line.
                hexData = dataForLogging.ToString().Trim();
            }
            else  //HEX
            {
                hexData = String.Empty;
                // Iterating as int widens each byte, and the ToString and ToUInt32 pair parses it
                // back to the same 0 to 255 value.
                foreach (int data in receivedBytes)
                {
                    uint u = Convert.ToUInt32(data.ToString());
                    // Each byte becomes two lowercase hex digits plus a space. For example, bytes
                    // 0x0A, 0xFF give "0a ff " with the trailing space kept, and an empty array
                    // gives an empty string.
                    hexData += String.Format("{0:x2} ", u);
                }
            }

            return hexData;
        }

        /// <summary>
        /// Same rules as W7FormatForDisplay but for the QuickListControl enums. Hex uses uppercase
        /// digits, so 0x0A, 0xFF give "0A FF ".
        /// </summary>
        private string XPFormatForDisplay(QuickListControl.DisplayFormat displayFormat, byte[] receivedBytes, QuickListControl.SourceFormat eSourceFormat)
        {
            string hexData = String.Empty;
            if (displayFormat == QuickListControl.DisplayFormat.ASCII)
            {
                System.Text.StringBuilder dataForLogging = new System.Text.StringBuilder();
                foreach (byte data in receivedBytes)
                {
                    // For Received data, Filter data appropriateley if in ASCII or HEX mode
                    dataForLogging.Append((eSourceFormat == QuickListControl.SourceFormat.Raw) ? data.ConvertUnprintableAsciiForDisplay() : data.ConvertUnprintableToEmpty());
                }
                hexData = dataForLogging.ToString().Trim();
            }
            else  //HEX
            {
                hexData = String.Empty;
                foreach (int data in receivedBytes)
                {
                    uint u = Convert.ToUInt32(data.ToString());
                    // The X2 format always pads to two digits, so 0x05 becomes "05" rather than
                    // "5".
                    hexData += String.Format("{0:X2} ", u);
                }
            }

            return hexData;
        }
// ************************************************************************************************************************************

		//---------------------------------------------------------
	    // Loads and save settings from/to xml node(s)
	    //---------------------------------------------------------
		public void LoadXML(XmlElement tabElement)
		{
            // Only the active view's attributes are read. The two views use different attribute
            // names apart from SourceMode, so highlight settings saved on one platform are not
            // carried over to the other.
            if (m_bWindows7)
            {
                // SourceMode uses AppMessages as its default, and HighlightMode and SearchText get
                // Off and an empty string.
                m_W7FastCommsView.SourceMode = XMLHelper.LoadEnumAttribute(tabElement, "SourceMode", FastCommsView.SourceFormat.Decoded);
                m_W7FastCommsView.HighlightMode = XMLHelper.LoadEnumAttribute(tabElement, "HighlightMode", Ixmebex.UI.FastTextCore.HighlightFormat.None);
                m_W7FastCommsView.SearchText = XMLHelper.LoadAttribute(tabElement, "SearchText", string.Empty);

                // Re-applies the search box colours after the search text has been restored.
                SetSearchTextBoxColors();
            }
            else
            {
                // The XP view stores highlighting as a bool plus its text, and their defaults are
                // false and empty.
                m_XPQuickListControl.SourceMode = XMLHelper.LoadEnumAttribute(tabElement, "SourceMode", QuickListControl.SourceFormat.Decoded);
                m_XPQuickListControl.HighLight = XMLHelper.LoadAttribute(tabElement, "HighLight", false);
                m_XPQuickListControl.HighLightText = XMLHelper.LoadAttribute(tabElement, "HighLightText", string.Empty);
            }
		}

		/// <summary>
		/// Writes the same attribute names that LoadXML reads, so a name or enum change must be
		/// made in both methods to keep saved tabs loadable.
		/// </summary>
		public void SaveXML(ref XmlDocument doc, ref XmlElement tabElement)
		{
            if (m_bWindows7)
            {
                XMLHelper.SaveEnumAttribute(ref doc, ref tabElement, "SourceMode", m_W7FastCommsView.SourceMode);
                XMLHelper.SaveEnumAttribute(ref doc, ref tabElement, "HighlightMode", m_W7FastCommsView.HighlightMode);
                XMLHelper.SaveAttribute(ref doc, ref tabElement, "SearchText", m_W7FastCommsView.SearchText);
            }
            else
            {
                XMLHelper.SaveEnumAttribute(ref doc, ref tabElement, "SourceMode", m_XPQuickListControl.SourceMode);
                XMLHelper.SaveAttribute(ref doc, ref tabElement, "HighLight", m_XPQuickListControl.HighLight);
                XMLHelper.SaveAttribute(ref doc, ref tabElement, "HighLightText", m_XPQuickListControl.HighLightText);
            }
		}


        //-------------------------------------
	    // Handles Load
	    //-------------------------------------
	    private void DeviceTabPageCtrl_Load(object sender, EventArgs e)
        {
            // Applies the current day/night colours once the control is first shown, since the
            // views were built with fixed colours.
            SettingDayTimeColorsChanged();
        }

	    //--------------------------------------------------
	    // Override this to handle colors specifc to the control
        // when the day/Time color setting changes
	    //--------------------------------------------------
	    protected override void SettingDayTimeColorsChanged()
	    {
            // Call base class method
	        base.SettingDayTimeColorsChanged();

            // Apply scheme to main form
            ApplyColorScheme();
            // On the XP path this does nothing, because m_W7FastCommsView is never created there.
            SetSearchTextBoxColors();
	    }

        /// <summary>
        /// Forwards the current application colour scheme to whichever view is active.
        /// </summary>
        private void ApplyColorScheme()
        {            
            // Apply base/background colors classes
            System.Windows.Media.Color scheme = System.Windows.Media.Color.FromArgb(ApplicationColours.Scheme.ForeColor.A, ApplicationColours.Scheme.ForeColor.R, ApplicationColours.Scheme.ForeColor.G, ApplicationColours.Scheme.ForeColor.B);
            if (m_bWindows7)
            {
                // Maps the scheme setting onto 0 to 1. If MaxSchemes were 3, settings 0, 1 and 2
                // would give 0.0, 0.5 and 1.0, and the double casts keep the division from
                // truncating.
                double brightness = (double)(Ixmebex.UIControls.Properties.Settings.Default.ColourScheme) / (double)(ApplicationColours.MaxSchemes - 1);
                m_W7FastCommsView.ApplyColourScheme(ApplicationColours.Scheme.ForeColor, brightness);
            }
            else
            {
                // The XP control looks up the current scheme itself rather than being given
                // colours.
                m_XPQuickListControl.SettingDayTimeColorsChanged();
            }
        }

        /// <summary>
        /// Public so the owner can refresh search box colours. The null check rather than the flag
        /// makes it safe to call on either platform.
        /// </summary>
        public void SetSearchTextBoxColors()
        {
            if (m_W7FastCommsView != null)
            {
                m_W7FastCommsView.SetSearchTextBoxColors();
            }
        }

        //---------------------------------------------------------
        // Clean up any resources being used
        //---------------------------------------------------------
        protected override void Dispose(bool disposing)
        {
            // Disposes only the designer container; the created view was added to Controls, and
            // Windows Forms disposes child controls in base.Dispose.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //---------------------------------------------------------
        // Windows Forms designer support
        //---------------------------------------------------------
        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Text = "DeviceTabPageCtrl";
            Size = new System.Drawing.Size(755, 288);
            Load += new System.EventHandler(DeviceTabPageCtrl_Load);
            ResumeLayout(false);
        }
	}
}
