/*
 * Connects the main window to its tool windows, to device status messages and to saved layouts.
 * Each tool-window menu handler keeps one window per type: it creates and initializes the window
 * on first use, and later restores the existing one. Logger event batches are moved onto the UI
 * thread, mapped to severities and device states, and passed to the mini viewer. The mini viewer's
 * cancel, ignore and retry callbacks act on devices and write a user transaction entry. Job
 * layouts live in an in-memory XML document under a LocalUI element, which is loaded from and
 * written back to the system manager's XML string, while form and menu settings go to a separate
 * persistence document.
 */
using Ixmebex.BeaconSetup;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.EventModel;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NLogger.Repository;
using Ixmebex.NReferenceFrame;
using Ixmebex.Security;
using Ixmebex.SystemManager;
using Ixmebex.UID;
using Ixmebex.UIControls;
using Ixmebex.WpfControls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Ixmebex.UI
{
	public partial class MainUIForm : BaseForm, IMainUIHost, IUserTransactionLog
	{
		private void viewERAMenuItem_Click(object sender, EventArgs e)
		{
			LogUserTransaction("ERA Opened");

			// Set cursor as hourglass
			System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

			// Check to see if the current window is already opened
			ERAWindow eraWindow = GetChildWpfWindow(typeof(ERAWindow)) as ERAWindow;

			// Window doesn't exist so lets open a new one
			if (eraWindow == null)
			{
				// Only a newly created window is initialized; a reused one keeps the reference
				// frame manager, device provider and time provider it was given the first time.
				eraWindow = CreateChildWpfWindow(typeof(ERAWindow)) as ERAWindow;
				eraWindow.Initialize(m_MainUICore.ReferenceFrameManager, m_MainUICore.DeviceProviderCore, TimeProvider, this);
			}
			// Window already exists so bring it to the front or restore it
			else
			{
				if (eraWindow.WindowState == System.Windows.WindowState.Minimized)
					eraWindow.WindowState = System.Windows.WindowState.Normal;
			}
			// Show, BringIntoView and Activate run for both new and reused windows, so a second
			// click raises the one existing ERA window instead of opening another.
			eraWindow.Show();
			eraWindow.BringIntoView();
			eraWindow.Activate();

			// Reset cursor
			System.Windows.Input.Mouse.OverrideCursor = null;
		}

		/// <summary>
		/// Handles batches of logger events for the mini viewer. When called off the UI thread, it
		/// posts itself again with the same sender and list through BeginInvoke and returns at
		/// once, so the work below always runs on the form's thread and the caller does not wait
		/// for it.
		/// </summary>
		public void MiniViewEventsHandler(object sender, IList<EventArgs> eaList)
		{
			try
			{
				// Make sure we are invoking on the Main Form thread
				if (FormHelper.InvokeRequired(this))
				{
					FormHelper.BeginInvoke(this, new BaseSuperDelegate(MiniViewEventsHandler), new object[] { sender, eaList });
					return;
				}

				// Only ReceivedLoggerDataEventArgs entries are used, and within them only data
				// items that are IEvent; anything else is skipped without a message.
				foreach (EventArgs ea in eaList)
				{
					ReceivedLoggerDataEventArgs receivedData = ea as ReceivedLoggerDataEventArgs;
					if (receivedData != null)
					{
						foreach (Observations.ILoggerDataItem oldItem in receivedData.Data)
						{
							IEvent eventItem = oldItem.DataItem as IEvent;
							if (eventItem != null)
							{
								// Error and Warning keep their severity; every other event type,
								// including values not listed, is shown as Standard.
								EventType type = EventType.Information;

								switch (eventItem.EventType)
								{
									case eEventType.Error:
										type = EventType.Alarm;
										break;

									case eEventType.warning:
										type = EventType.Warning;
										break;

									case eEventType.information:
									default:
										type = EventType.Information;
										break;

								}

								// Process this EventArg
								bool bProcessAsDeviceResponseSnippetAvailable = false;
								// These defaults describe a plain message: no device snippet,
								// beacon number -1 and Unknown state. They stay this way unless
								// the event qualifies below.
								Ixmebex.WpfControls.WpfMiniViewer.State newDevState = Ixmebex.WpfControls.WpfMiniViewer.State.Unknown;
								long deviceBeaconNumber = -1;
								string message = eventItem.Message;

								// Device state change and position validity events
								if (eventItem.EventID == 25000 ||
									eventItem.EventID == 25001)
								{
									// A snippet needs both a DeviceUID source, whose value becomes
									// the beacon number, and an associated UID whose value is a
									// command sequence state other than Value_None. For example,
									// source beacon 12 with state Deployed gives a snippet for
									// beacon 12 in the Deployed state, while a missing or
									// non-device source leaves -1 and a plain message.
									CommandSequenceState sourceCmdSeqState = CommandSequenceState.Unknown;

									if (eventItem.SourceUID != null)
									{
										DeviceUID asDeviceUID = eventItem.SourceUID as DeviceUID;
										if (asDeviceUID != null)
										{
											deviceBeaconNumber = asDeviceUID.Value;
										}
									}

									if (eventItem.AssocUID != null)
									{
										// The associated UID's numeric value is cast directly to
										// CommandSequenceState, so a value with no matching case
										// falls to the default branch and gives Unknown.
										sourceCmdSeqState = (CommandSequenceState)eventItem.AssocUID.Value;
									}

									if (sourceCmdSeqState != CommandSequenceState.Unknown && deviceBeaconNumber != -1)
									{
										bProcessAsDeviceResponseSnippetAvailable = true;
									}

									if (bProcessAsDeviceResponseSnippetAvailable)
									{
										switch (sourceCmdSeqState)
										{
											case CommandSequenceState.Unknown:
											default:
												newDevState = Ixmebex.WpfControls.WpfMiniViewer.State.Unknown;
												break;

											case CommandSequenceState.Started_WithoutCancel:
												newDevState = Ixmebex.WpfControls.WpfMiniViewer.State.StartedWithoutCancel;
												break;

											case CommandSequenceState.Started_WithCancel:
												newDevState = Ixmebex.WpfControls.WpfMiniViewer.State.StartedWithCancel;
												break;

											case CommandSequenceState.Executing:
												newDevState = Ixmebex.WpfControls.WpfMiniViewer.State.Executing;
												break;

											case CommandSequenceState.Finished_OK:
											case CommandSequenceState.Finished_WithError_NoRetryRequired:
											case CommandSequenceState.Cancelled:
												newDevState = Ixmebex.WpfControls.WpfMiniViewer.State.Finished;
												break;

											case CommandSequenceState.Finished_WithError_RetryIgnoreRequired:
												newDevState = Ixmebex.WpfControls.WpfMiniViewer.State.Finished_RetryIgnoreRequired;
												break;

											case CommandSequenceState.Value_Integration:
												newDevState = Ixmebex.WpfControls.WpfMiniViewer.State.Integration;
												break;

											case CommandSequenceState.Value_Deployment:
												newDevState = Ixmebex.WpfControls.WpfMiniViewer.State.Deployment;
												break;

											case CommandSequenceState.Value_Deployed:
												newDevState = Ixmebex.WpfControls.WpfMiniViewer.State.Deployed;
												break;

											case CommandSequenceState.Value_Recovery:
												newDevState = Ixmebex.WpfControls.WpfMiniViewer.State.Recovery;
												break;

											// Releasing has no state of its own in the viewer and
											// is shown as Recovery.
											case CommandSequenceState.Value_Releasing:
												newDevState = Ixmebex.WpfControls.WpfMiniViewer.State.Recovery;
												break;

											case CommandSequenceState.Value_Recovered:
												newDevState = Ixmebex.WpfControls.WpfMiniViewer.State.Recovered;
												break;
										}
									}
								}

								// Called once per event, in the order received, whether or not the
								// event qualified as a device snippet.
								m_WpfMiniViewer.ProcessItem(type, message, bProcessAsDeviceResponseSnippetAvailable, deviceBeaconNumber, newDevState);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// A failure stops processing of the rest of the batch; it is logged, not rethrown.
				WindowsEvent.Log(ex);
			}
		}

		private void m_WpfMiniViewer_LaunchEventViewerEvent()
		{
			// Reuses the menu handler with a null sender and arguments, so the event history
			// viewer opens the same way as from the menu.
			eventsHistoryViewerMenuItem_Click(null, null);
		}


		/// <summary>
		/// Cancels the device the mini viewer names by UID. Unlike ignore and retry, it has no
		/// master check. An unknown UID does nothing and writes no log entry.
		/// </summary>
		private void m_WpfMiniViewer_CancelEvent(Int64 uid)
		{
			try
			{
				DeviceUID device = new DeviceUID(uid);

				// Attempt to get device
				IDevice toFail = m_MainUICore.DeviceProviderCore.GetDevice(device);
				if (toFail != null)
				{
					// Cancel device
					toFail.Fail();

					// Get correct name
					string objectName = string.Empty;
					// The log uses the reference frame's name when the device has one, and the
					// device's own name otherwise.
					IReferenceFrame frame = m_MainUICore.ReferenceFrameManager.GetReferenceFrame(device);
					if (frame == null)
						objectName = toFail.Name;
					else
						objectName = frame.GetName();

					LogUserTransaction("Device Cancel", objectName);
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		private void m_WpfMiniViewer_IgnoreEvent(Int64 uid)
		{
			try
			{
				// Only the master station may ignore a device; anywhere else the user sees the
				// warning and the device is left untouched.
				if (!Redundancy.IsMaster)
				{
					MessageForm.ShowDialog(Redundancy.NotMasterWarningMessage, MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
					return;
				}

				DeviceUID device = new DeviceUID(uid);

				// Attempt to get device
				IDevice toFail = m_MainUICore.DeviceProviderCore.GetDevice(device);
				if (toFail != null)
				{
					// Ignore device
					toFail.Ignore();

					// Get correct name
					string objectName = string.Empty;
					IReferenceFrame frame = m_MainUICore.ReferenceFrameManager.GetReferenceFrame(device);
					if (frame == null)
						objectName = toFail.Name;
					else
						objectName = frame.GetName();

					LogUserTransaction("Device Ignore", objectName);
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}
		private void m_WpfMiniViewer_RetryEvent(Int64 uid)
		{
			try
			{
				// Retry is also limited to the master station and shows the same warning dialog.
				if (!Redundancy.IsMaster)
				{
					MessageForm.ShowDialog(Redundancy.NotMasterWarningMessage, MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
					return;
				}

				DeviceUID device = new DeviceUID(uid);

				// Attempt to get device
				IDevice toFail = m_MainUICore.DeviceProviderCore.GetDevice(device);
				// A failure in GetDevice or Retry is caught below and logged, so the viewer's
				// callback never sees an exception.
				if (toFail != null)
				{
					// Retry device
					toFail.Retry();

					// Get correct name
					string objectName = string.Empty;
					IReferenceFrame frame = m_MainUICore.ReferenceFrameManager.GetReferenceFrame(device);
					if (frame == null)
						objectName = toFail.Name;
					else
						objectName = frame.GetName();

					LogUserTransaction("Device Retry", objectName);
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		/// <summary>
		/// For each authentication event in the batch, asks the user whether to activate a
		/// time-limited security key. It first moves to the UI thread the same way as the mini
		/// viewer handler.
		/// </summary>
		public void ActivateTimeExpiringDongleHandler(object sender, IList<EventArgs> eaList)
		{
			try
			{
				if (FormHelper.InvokeRequired(this))
				{
					FormHelper.BeginInvoke(this, new BaseSuperDelegate(ActivateTimeExpiringDongleHandler), new object[] { sender, eaList });
					return;
				}

				foreach (EventArgs ea in eaList)
				{
					AuthenticationEventArgs actdea = (AuthenticationEventArgs)ea;
					if (actdea != null)
					{
						bool actDongle = false;

						DeNovo deKeySettings = actdea.settings;

						// Only the low 16 bits are used as the count. For a standard key the count
						// is read as ten-minute ticks, and for an expiry-date key as days.
						int actTime = ((int)deKeySettings.ExpiryCountDown) & 0xffff;    // Mask off day part
						string ProdName = ProductSettings.GetProductNameFrom(deKeySettings);
						string strDeNovoKeyType = EnumSupport.GetDescriptionAttributeFromEnumValue(deKeySettings.DeNovoKeyType);
						string initLifetime = this.DetermineSecurityKeyInitialLifetime(deKeySettings.ExpiryType, actTime);

						string msg = string.Format("The {0} Security Key is: {1} Time Limited.\n{2}\n\nDo you want to activate this key?",
							ProdName, strDeNovoKeyType, initLifetime);

						// The dialog is centred horizontally under the splash window, 10 pixels
						// below its bottom edge. With the splash at Left 600 and Width 600, the
						// dialog's left edge is 600 + 300 - 355 = 545.
						Size splashSize = new Size(710, 150);
						var location = new System.Drawing.Point((int)(m_WpfSplashWindow.Left + (m_WpfSplashWindow.Width / 2) - splashSize.Width / 2), (int)(m_WpfSplashWindow.Top + m_WpfSplashWindow.Height + 10));

						// Yes sets both actDongle and m_DongleDisabled; No leaves actDongle false
						// and m_DongleDisabled unchanged.
						if (MessageForm.ShowDialog(msg, MessageBoxButtons.YesNo, false, FormStartPosition.Manual, location, splashSize) == System.Windows.Forms.DialogResult.Yes)
						{
							actDongle = true;
							m_DongleDisabled = true;
						}

						// The answer is passed on for either choice, so a No is reported as false
						// rather than skipped, as long as the system manager exists.
						if (m_MainUICore.SystemManagerCore != null)
						{
							m_MainUICore.SystemManagerCore.SetDongleActivation(actDongle);
						}
					}
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		/// <summary>
		/// Builds the sentence that describes how long the key will last. A standard key is
		/// described in ticks of use, an expiry-date key in days from today, and any other expiry
		/// type as Unknown.
		/// </summary>
		string DetermineSecurityKeyInitialLifetime(eExpiryType nExpTyp, int nExpCountDown)
		{
			string initLifetime = "Unknown";

			if (nExpTyp == eExpiryType.standard)
			{
				initLifetime = string.Format("Once activated it will operate for {0} of continuous use before expiring.", this.DetermineSecurityKeyTimeRemaining(nExpCountDown));
			}
			else if (nExpTyp == eExpiryType.expiryDate)
			{
				initLifetime = string.Format("If activated now it will operate until {0} before expiring.", this.DetermineDateFromNowBeforeExpiring(nExpCountDown));
			}

			return initLifetime;
		}

		/// <summary>
		/// Turns a count of ten-minute ticks into text. For 150 ticks: days = 150 / 144 = 1, hrs =
		/// (150 - 144) / 6 = 1, mins = 0, giving "1 day 1 hr". For 7 ticks: 0 days, 1 hr and (7 -
		/// 6) * 10 = 10 mins, giving "1 hr 10 mins". A count of zero or less makes every part
		/// non-positive and returns unknown.
		/// </summary>
		string DetermineSecurityKeyTimeRemaining(int ExpiryCountDown)
		{
			string sRemainingLicensedTime = "unknown";

			// 1 tick is 10 minutes
			const int ticksPerDay = 144;
			const int ticksPerHr = 6;

			int tmpTicks = ExpiryCountDown;
			int days = tmpTicks / ticksPerDay;
			int hrs = (tmpTicks - ((days) * ticksPerDay)) / ticksPerHr;
			int mins = (tmpTicks - ((days) * ticksPerDay) - hrs * ticksPerHr) * 10;

			bool bShowTime = (days > 0) || (hrs > 0) || (mins > 0);
			if (bShowTime)
			{
				string sDays = string.Empty;
				string sSpace1 = string.Empty;
				string sHrs = string.Empty;
				string sSpace2 = string.Empty;
				string sMins = string.Empty;
				string sPlural = string.Empty;

				//
				// Build Days part
				//
				if (days > 0)
				{
					sPlural = string.Empty;
					if (days > 1) sPlural = "s";

					sDays = string.Format("{0} day{1}", days, sPlural);
				}

				//
				// Build Hrs part
				//
				if (hrs > 0)
				{
					sPlural = "";
					if (hrs > 1) sPlural = "s";

					if (days > 0) sSpace1 = " ";

					sHrs = string.Format("{0} hr{1}", hrs, sPlural);
				}

				//
				// Build Mins part
				//
				if (mins > 0)
				{
					sPlural = "";
					if (mins > 1) sPlural = "s";

					// Separators go only between parts that are present. For 145 ticks, hours are
					// 0, so only the space before minutes is added, giving "1 day 10 mins".
					if (days > 0 || hrs > 0) sSpace2 = " ";

					sMins = string.Format("{0} min{1}", mins, sPlural);
				}

				// Combine days, hrs, mins
				sRemainingLicensedTime = sDays + sSpace1 + sHrs + sSpace2 + sMins;
			}

			return sRemainingLicensedTime;
		}

		/// <summary>
		/// Counts whole days forward from the last second of the current UTC day. Given 30, it
		/// returns the moment 30 days after today's 23:59:59 UTC, formatted by the current culture
		/// and followed by " (utc)".
		/// </summary>
		string DetermineDateFromNowBeforeExpiring(int nDaysFromNow)
		{
			string sExpiryDateTime = string.Empty;

			DateTime tNow = DateTime.UtcNow;
			var dayStart = new DateTime(tNow.Year, tNow.Month, tNow.Day, 23, 59, 59, DateTimeKind.Utc);   // Set to UT
			TimeSpan deltaFromDayStart = new TimeSpan(nDaysFromNow, 0, 0, 0);

			sExpiryDateTime = (dayStart + deltaFromDayStart).ToString() + " (utc)";

			return sExpiryDateTime;
		}

		#region XML Settings
		/// <summary>
		/// Returns the LocalUI element under the job settings root, creating the root and then
		/// LocalUI when they are missing. Callers therefore never get null, and even a load may add
		/// empty elements to the DOM.
		/// </summary>
		private XmlElement GetLocalUIXmlElement()
		{
			XmlElement actualFormElement = null;

			if (m_JobSpecificUISettingsXmlDocument.DocumentElement == null)
			{
				actualFormElement = m_JobSpecificUISettingsXmlDocument.CreateElement(ComponentNames.s_sUISettingsXMLElementName);
				m_JobSpecificUISettingsXmlDocument.AppendChild(actualFormElement);
			}
			else
			{
				actualFormElement = m_JobSpecificUISettingsXmlDocument.DocumentElement;
			}

			// Find the child element presentation panel element
			XmlElement childFormElement = actualFormElement.SelectSingleNode("LocalUI") as XmlElement;

			// If DOM element doesn't exist - we need to create it.
			if (childFormElement == null)
			{
				childFormElement = m_JobSpecificUISettingsXmlDocument.CreateElement("LocalUI");
				actualFormElement.AppendChild(childFormElement);
			}

			return childFormElement;
		}

		/// <summary>
		/// Collects the direct children of LocalUI that have a ClassName attribute, in document
		/// order; elements without it are left out. Errors are logged and whatever was gathered so
		/// far is returned, so the list is never null.
		/// </summary>
		public List<XmlElement> GetChildFormElementsFromJobXMLDOM()
		{
			var result = new List<XmlElement>();

			try
			{
				XmlElement childFormElement = GetLocalUIXmlElement();

				if (childFormElement != null)
				{
					// Find the element for this sub snippet panel
					foreach (XmlElement childSnippetElement in childFormElement.ChildNodes)
					{
						try
						{
							if (childSnippetElement.Attributes != null)
							{
								XmlAttribute classAttribute = childSnippetElement.Attributes["ClassName"];
								if (classAttribute != null)
								{
									result.Add(childSnippetElement);
								}
							}
						}
						catch (Exception ex)
						{
							WindowsEvent.Log(ex);
						}
					}
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}


			return result;
		}

		/// <summary>
		/// Copies the whole job settings DOM, as the root's OuterXml, into the system manager's
		/// string. It needs a root element, which any earlier call to GetLocalUIXmlElement
		/// guarantees.
		/// </summary>
		private void SaveJobSpecificUISettingsDOMtoSystemManagerXMLString()
		{
			m_MainUICore.SystemManagerCore.JobSpecificUISettingsXMLString = m_JobSpecificUISettingsXmlDocument.DocumentElement.OuterXml;
		}

		/// <summary>
		/// Writes this form's layout into the given persistence document, as an element named after
		/// the form's Name. It saves the base form settings, the full-screen flag and both splitter
		/// distances, then hands the element to the persistence object with the active job UID.
		/// </summary>
		private void SaveMainUIFormElementToXML(XmlDocument doc)
		{
			XmlElement formElement = doc.CreateElement(Name);

			// Save the base form settings
			base.SaveXML(ref doc, ref formElement, true);

			// Save the FullScreen setting
			XMLHelper.SaveAttribute(ref doc, ref formElement, "IsFullScreen", m_bIsFullScreen);

			// Save NavText Position
			XMLHelper.SaveAttribute(ref doc, ref formElement, "Chart_DualNavText_SplitContainerSplitterDistance", m_NavTextManager.Chart_DualNavText_SplitContainerSplitterDistance);
			XMLHelper.SaveAttribute(ref doc, ref formElement, "DualNavText_MiniViewer_SplitContSplitterDistance", m_DualNavText_MiniViewer_SplitCont.SplitterDistance);

			// Save the UI ourselves if it's not a NewJob
			m_UIPersistence.SaveFormElement(ref formElement, m_ActiveJobUID);
		}

		/// <summary>
		/// Settings go into the persistence document first and are written out only by the final
		/// Save. A failure in either earlier step is logged and the write is skipped.
		/// </summary>
		private void SaveNonJobSpecificSettings()
		{
			try
			{
				XmlDocument xmlDoc = m_UIPersistence.XMLDocument;

				// Save MainUIForm Settings
				SaveMainUIFormElementToXML(xmlDoc);

				// Set the menu states to save when the UI closes or during normal operation
				SaveMenuStatesToXML(xmlDoc);

				// Save the XML
				m_UIPersistence.Save();
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		/// <summary>
		/// Replaces this form's element under LocalUI with fresh chart settings. This changes only
		/// the in-memory DOM; the change reaches the job only when the DOM is copied to the system
		/// manager string.
		/// </summary>
		private void SaveJobSpecificMainFormSettingsToLocalDOM()
		{
			// Bail if we are currently loading an existing job as we don't
			// want to save any of these settings.
			if (m_bSuspendSavingOfChartStateDuringLoadFromExistingJob)
			{
				return;
			}

			try
			{
				// Get the type string name of the child form to use
				// as our XML element name
				string childFormElementName = typeof(MainUIForm).ToString();

				// Get the child node that should exist in the XML
				XmlElement childFormElement = GetLocalUIXmlElement();

				// Remove the original element
				XmlElement child = childFormElement.SelectSingleNode(childFormElementName) as XmlElement;
				// Removing before adding keeps at most one element per type name, so a reload
				// always finds the latest settings.
				if (child != null)
				{
					childFormElement.RemoveChild(child);
				}

				// Now create a new one
				child = m_JobSpecificUISettingsXmlDocument.CreateElement(childFormElementName);
				childFormElement.AppendChild(child);

				// Save this forms settings to it
				Chart_SaveJobSpecificSettings(ref m_JobSpecificUISettingsXmlDocument, child);
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		/// <summary>
		/// Replaces the local DOM with the job's stored XML. An empty string keeps whatever the DOM
		/// already holds, and unparsable XML is logged rather than thrown.
		/// </summary>
		private void LoadJobSpecificUISettingsFromSystemManagerStringToLocalDOM()
		{
			try
			{
				ISystemManagerCore sysManCore = m_MainUICore.SystemManagerCore;

				// This should never be null!
				if (sysManCore != null)
				{
					// Check that Job specific settings are not empty
					if (!string.IsNullOrEmpty(sysManCore.JobSpecificUISettingsXMLString))
					{
						try
						{
							if (!string.IsNullOrEmpty(sysManCore.JobSpecificUISettingsXMLString))
							{
								m_JobSpecificUISettingsXmlDocument.LoadXml(sysManCore.JobSpecificUISettingsXMLString);
							}
						}
						catch (Exception ex)
						{
							WindowsEvent.Log(ex);
						}
					}
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		/// <summary>
		/// Restores chart settings from this form's element under LocalUI; when no element was
		/// saved, the chart is left as it is. The flag is passed straight through to the chart
		/// loader.
		/// </summary>
		private void LoadJobSpecificMainFormSettingsFromLocalDOM(bool bReloadFrameOfReferenceToUseAfterJobLoad)
		{
			try
			{
				// Get the type string name of the child form to use
				// as our XML element name
				string childFormElementName = typeof(MainUIForm).ToString();

				// Get the actual form element that should exist in the ClientAppState DOM
				XmlElement childFormElement = GetLocalUIXmlElement().SelectSingleNode(childFormElementName) as XmlElement;

				if (childFormElement != null)
				{
					// Load the nav chart settings
					Chart_LoadJobSpecificSettings(childFormElement, bReloadFrameOfReferenceToUseAfterJobLoad);
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}


		/// <summary>
		/// Looks up the child form's element by its namespace-qualified type name, the same key the
		/// save methods use. When nothing was saved, null is passed to LoadXML as is.
		/// </summary>
		private void LoadChildFormSettings(BaseForm form)
		{
			try
			{
				// Get the actual form element that should exist in the ClientAppState DOM
				XmlElement childFormElement = GetLocalUIXmlElement().SelectSingleNode(form.GetType().ToString()) as XmlElement;

				// Load the child form
				form.LoadXML(childFormElement);
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		/// <summary>
		/// Same lookup as for Windows Forms children, keyed by the WPF window's type name; a
		/// missing element is passed on as null.
		/// </summary>
		private void LoadChildWpfWindowSettings(BaseWindow wpfWindow)
		{
			try
			{
				// Get the actual form element(or UIWindow) that should exist in the ClientAppState DOM
				XmlElement childFormElement = GetLocalUIXmlElement().SelectSingleNode(wpfWindow.GetType().ToString()) as XmlElement;

				// Load the child form
				wpfWindow.LoadXML(childFormElement);
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		/// <summary>
		/// Saves a closing child form's layout and then the whole job. The grid layout is taken
		/// from the current state only while a job is closing.
		/// </summary>
		private void SaveChildFormSettings(BaseForm form)
		{
			try
			{
				// Get the type string name of the child form to use
				// as our XML element name
				string childFormElementName = form.GetType().ToString();

				// Get the panel presentation node that should exist in the base
				// form element
				XmlElement childFormElement = GetLocalUIXmlElement();

				// Remove the original element
				XmlElement child = childFormElement.SelectSingleNode(childFormElementName) as XmlElement;
				if (child != null)
				{
					childFormElement.RemoveChild(child);
				}

				// Now create a new one
				child = m_JobSpecificUISettingsXmlDocument.CreateElement(childFormElementName);
				childFormElement.AppendChild(child);

				// Save this forms settings to it
				bool saveGridLayoutFromCurrentState = m_bClosingJob;
				form.SaveXML(ref m_JobSpecificUISettingsXmlDocument, ref child, saveGridLayoutFromCurrentState);

				// Save the settings
				IJobFileManager jfMngr = m_MainUICore.SystemManagerCore.GetJobFileManager();

				// Without a job file manager only the local DOM changes. With one, the DOM is
				// copied into the system manager string before SaveJobAsync is called, so the new
				// layout is in place when the save starts.
				if (jfMngr != null)
				{
					SaveJobSpecificUISettingsDOMtoSystemManagerXMLString();
					jfMngr.SaveJobAsync();
					LogUserTransaction("Saving Job due to " + childFormElementName + " closing");
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		/// <summary>
		/// Follows the same steps as SaveChildFormSettings for WPF windows: replace the element
		/// keyed by type name, save into it, then copy the DOM and start an asynchronous job save.
		/// </summary>
		private void SaveChildWpfWindowSettings(BaseWindow window)
		{
			try
			{
				// Get the type string name of the child wpfWindow to use
				// as our XML element name
				string childFormElementName = window.GetType().ToString();

				// Get the panel presentation node that should exist in the base
				// form element
				XmlElement childFormElement = GetLocalUIXmlElement();

				// Remove the original element
				XmlElement child = childFormElement.SelectSingleNode(childFormElementName) as XmlElement;
				if (child != null)
				{
					childFormElement.RemoveChild(child);
				}

				// Now create a new one
				child = m_JobSpecificUISettingsXmlDocument.CreateElement(childFormElementName);
				childFormElement.AppendChild(child);

				// Save this forms settings to it
				bool saveGridLayoutFromCurrentState = m_bClosingJob;
				window.SaveXML(ref m_JobSpecificUISettingsXmlDocument, ref child, saveGridLayoutFromCurrentState);

				// Save the settings
				IJobFileManager jfMngr = m_MainUICore.SystemManagerCore.GetJobFileManager();

				if (jfMngr != null)
				{
					SaveJobSpecificUISettingsDOMtoSystemManagerXMLString();
					jfMngr.SaveJobAsync();
					LogUserTransaction("Saving Job due to " + childFormElementName + " closing");
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}
		#endregion

		/// <summary>
		/// Opens the menu options window once and reuses it afterwards. Only on creation is the
		/// window initialized, with the form as both host arguments together with the menu bar.
		/// </summary>
		private void menuOptionsMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				LogUserTransaction("Menu Options Opened");

				// Set cursor as hourglass
				System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

				// Check to see if the current window is already opened
				MenuOptionsWindow actWindow = GetChildWpfWindow(typeof(MenuOptionsWindow)) as MenuOptionsWindow;

				// Window doesn't exist so lets open a new one
				if (actWindow == null)
				{
					actWindow = CreateChildWpfWindow(typeof(MenuOptionsWindow)) as MenuOptionsWindow;
					actWindow.Initialize(this, this, m_MenuBar);
				}
				// Window already exists so bring it to the front or restore it
				else
				{
					if (actWindow.WindowState == System.Windows.WindowState.Minimized)
						actWindow.WindowState = System.Windows.WindowState.Normal;
				}

				actWindow.Show();
				actWindow.BringIntoView();
				actWindow.Activate();

				// Reset cursor
				System.Windows.Input.Mouse.OverrideCursor = null;

			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}
	}
}
