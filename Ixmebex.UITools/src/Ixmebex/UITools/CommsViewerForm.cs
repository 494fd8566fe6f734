/*
 * Shows one tab per selected communications device, each holding a DeviceTabPageCtrl that is
 * subscribed to that device's traffic, and keeps a combo box listing the communications devices
 * that do not yet have a tab. Subscribe must run first: it stores the device provider,
 * subscription hub and time provider that the tab and combo methods use, and it registers the
 * added, removed and property-changed handlers. Every path that adds or removes a tab also
 * rebuilds the combo, so a device appears either as a tab or in the combo, never both. SaveXML and
 * LoadXML write and rebuild the open tabs by device UID, and UnSubscribe releases every tab before
 * the form's own hub handlers.
 */
namespace Ixmebex.UITools
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Controls;
    using System.Windows.Forms;
    using System.Xml;

    using Ixmebex.DeviceManager.Interface;
    using Ixmebex.Generic.DataTypes.Primitives;
    using Ixmebex.Helpers;
    using Ixmebex.Time;
    using Ixmebex.UI;
    using Ixmebex.UI.Controls.Simple;
    using Ixmebex.UI.Helpers;
    using Ixmebex.UID;
    using Ixmebex.UIControls;
    using Ixmebex.UIControls.Properties;

    /// <summary>
    /// Represents a window for viewing communication logs for various devices.
    /// </summary>
    public class CommsViewerForm : PrintableForm
    {
        /// <summary>
        /// Supplies the device list and device lookups; it stays null until Subscribe runs, and
        /// PopulateDevicesCombo does nothing while it is null.
        /// </summary>
        private IDeviceProvider m_DeviceProvider;

        /// <summary>
        /// Hub that the form's three device handlers are registered with, and that is handed to
        /// every tab so it can subscribe to its device.
        /// </summary>
        private BaseUISubscriptionHub m_BaseUISubscriptionHub;

        /// <summary>
        /// Time provider passed to every DeviceTabPageCtrl, both when it is constructed and each
        /// time it is subscribed.
        /// </summary>
        private ITimeProvider m_TimeProvider;

#pragma warning disable IDE1006 // Naming Styles
        /// <summary>
        /// Designer component container; Dispose releases it when it is not null.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// The remove tab button.
        /// </summary>
        protected StandardButton m_RemoveTabButton;
#pragma warning restore IDE1006 // Naming Styles

        /// <summary>
        /// Initializes a new instance of the <see cref="CommsViewerForm"/> class.
        /// </summary>
        /// <param name="itp">
        /// The itp.
        /// </param>
        public CommsViewerForm(ITimeProvider itp)
        {
            // The designer must build the controls first, because every following line configures
            // or wires one of them.
            this.InitializeComponent();

            // Tab captions are drawn in a 16 point regular font.
            m_NavTabControl.TabFont = new System.Drawing.Font("Microsoft Sans Serif", 16, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            // The button's click is wired here in code rather than by the designer.
            m_RemoveTabButton.Click += this.m_RemoveTabButton_Click;
            // Highlighting is off, so the combo is not marked as user-modified when
            // PopulateDevicesCombo rebuilds it.
            m_DevicesAvailableComboBox.HighlightOnUserModified = false;
            // The combo is a WPF control hosted in elementHost1, which is why its selection event
            // carries WPF SelectionChangedEventArgs.
            m_DevicesAvailableComboBox.SelectionChangedEvent += this.M_DevicesAvailableComboBox_SelectionChangedEvent;
            // The button stays disabled while there are no tabs: the paths that add a tab enable
            // it, and RemoveTab and RemoveAllTabs disable it once the tab control is empty.
            m_RemoveTabButton.Enabled = false;

            // Applies the current colour scheme at start-up; no tabs exist yet, so only the combo
            // colours are affected.
            this.SettingDayTimeColorsChanged();
        }

        private System.Windows.Forms.Label lblDevice;

        private VsTabDrawer vsTabDrawer1;

        private RoundedTabDrawer roundedTabDrawer1;

        /// <summary>
        /// Every page in this control holds its DeviceTabPageCtrl at Controls[0], and all the
        /// lookup, save and remove loops below read that slot.
        /// </summary>
        private NavTabControl m_NavTabControl;

        private StandardGroupBox standardGroupBox1;

        private System.Windows.Forms.PictureBox pictureBox2;

        private System.Windows.Forms.PictureBox pictureBox1;

        private StandardLabel standardLabel2;

        private StandardLabel standardLabel1;
        private System.Windows.Forms.Integration.ElementHost elementHost1;

        #region UAC Controls

        /// <summary>
        /// Holds a SelectDeviceItem placeholder at index 0, then every communications device that
        /// has no open tab.
        /// </summary>
        private ProteusCombo m_DevicesAvailableComboBox;

        #endregion

        /// <summary>
        /// The on form closing.
        /// </summary>
        /// <param name="e">
        /// The e.
        /// </param>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
        }

        /// <summary>
        /// The m_ devices available combo box_ selection changed event.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void M_DevicesAvailableComboBox_SelectionChangedEvent(object sender, SelectionChangedEventArgs e)
        {
            // Only a real device passes this test. The SelectDeviceItem placeholder does not, so
            // the reset to index 0 that PopulateDevicesCombo performs never opens another tab.
            if (m_DevicesAvailableComboBox.SelectedItem is IDevice selectedDevice)
            {
                // The device info property to use as the tab name is in the header control which will detect the changes.
                this.AddTab(selectedDevice);
                // Rebuilding the combo drops the device that now has a tab and returns the
                // selection to the placeholder.
                this.PopulateDevicesCombo();
                m_RemoveTabButton.Enabled = true;
            }
        }

        /// <summary>
        /// The remove tab button_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void m_RemoveTabButton_Click(object sender, EventArgs e)
        {
            // SelectedTab is null when no tab exists, and then the click does nothing.
            NavTabPage tp = m_NavTabControl.SelectedTab;
            if (tp != null)
            {
                DeviceTabPageCtrl ctrl = tp.Controls[0] as DeviceTabPageCtrl;
                // The tab is removed by the UID of its device control, and the combo is then
                // rebuilt so that device can be chosen again.
                this.RemoveTab(ctrl.UID);
                this.PopulateDevicesCombo();
            }
        }

        /// <summary>
        /// Method called when a new device instance is added. This will update the DevicesAvailableComboBox combo box
        /// with the new device.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="eaList">
        /// The ea list.
        /// </param>
        public void DeviceInstanceAddedEventHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                // Hub events can arrive on a thread other than the UI thread. In that case the
                // same handler is queued on the form's thread with the same arguments and returns
                // without waiting for it.
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(this.DeviceInstanceAddedEventHandler), new object[] { sender, eaList });
                }
                else
                {
                    // One event can carry several entries, so each one is examined in turn.
                    foreach (EventArgs ea in eaList)
                    {
                        if (!(ea is DeviceInstanceAddedEventArgs eventArgs))
                        {
                            continue;
                        }

                        // if the new device is a comms device then add it to the device combo list
                        if (this.IsCommsDevice(eventArgs.InstanceUID))
                        {
                            // The whole list is rebuilt from the provider rather than one item
                            // being inserted, so the order and the filtering follow
                            // PopulateDevicesCombo.
                            this.PopulateDevicesCombo();
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Exceptions are logged and not rethrown, so a failing update never propagates
                // back into the hub.
                WindowsEvent.Log(exception);
            }
        }

        /// <summary>
        /// This method is called when a device instance is removed from the provider. If a tab has been added for this
        /// device then it is removed. The device is always removed from the DevicesAvailableComboBox combo box if present.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="eaList">
        /// The ea list.
        /// </param>
        public void DeviceInstanceRemovedEventHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    // Moves the call onto the UI thread, as in the added handler, before any tab
                    // or combo is touched.
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(this.DeviceInstanceRemovedEventHandler), new object[] { sender, eaList });
                }
                else
                {
                    foreach (EventArgs ea in eaList)
                    {
                        // Entries of other types are skipped, and the rest of the batch is still
                        // processed.
                        if (ea is DeviceInstanceRemovedEventArgs evArgs)
                        {
                            DeviceUID duid = evArgs.UID;

                            // This only needs action if this is a comms device.
                            if (this.IsCommsDevice(duid))
                            {
                                // A device that has a tab is handled by closing its tab and
                                // releasing that tab's subscription. A device without a tab can
                                // only be listed in the combo, so the combo is rebuilt instead.
                                if (this.IsTabAlreadyAdded(duid))
                                {
                                    this.RemoveTab(duid);
                                }
                                else
                                {
                                    this.PopulateDevicesCombo();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                WindowsEvent.Log(exception);
            }
        }

        /// <summary>
        /// Called when one of the device instances has it's device properties modified.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="eaList">
        /// The ea list.
        /// </param>
        public void DevicePropertyUpdateEventHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    // Moves the call onto the UI thread before any tab text or subscription
                    // changes.
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(this.DevicePropertyUpdateEventHandler), new object[] { sender, eaList });
                }
                else
                {
                    foreach (EventArgs ea in eaList)
                    {
                        // We must check to see if the device name has changed as this is required for the tab name.
                        if (ea is DevicePropertyUpdateEventArgs evArgs && evArgs.UpdatedDeviceProperties != null)
                        {
                            DeviceUID duid = evArgs.UpdatedDeviceUID;

                            if (this.IsCommsDevice(duid))
                            {
                                if (this.IsTabAlreadyAdded(duid))
                                {
                                    // The current device object is fetched from the provider
                                    // because the tab is about to be renamed and resubscribed from
                                    // it; if the provider returns null, the tab is left as it is.
                                    IDevice dev = m_DeviceProvider.GetDevice(duid);

                                    if (dev != null)
                                    {
                                        // The tab is renamed only when the name property is among
                                        // the modified properties.
                                        if (evArgs.UpdatedDeviceProperties.ArePropertiesModified(new[] { DevicePropertyModified.DeviceName }))
                                        {
                                            // Set the tab name
                                            this.SetTabName(duid, dev.Name);
                                        }

                                        (this.GetTabFromDeviceUid(duid)).Subscribe(m_BaseUISubscriptionHub, dev, m_TimeProvider);
                                    }
                                }
                                else
                                {
                                    // A device with no tab may be listed in the combo, so the
                                    // combo is rebuilt to show any new name.
                                    this.PopulateDevicesCombo();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                WindowsEvent.Log(exception);
            }
        }

        /// <summary>
        /// The save xml.
        /// </summary>
        /// <param name="doc">
        /// The doc.
        /// </param>
        /// <param name="formElement">
        /// The form element.
        /// </param>
        /// <param name="bVisible">
        /// The b visible.
        /// </param>
        public override void SaveXML(ref XmlDocument doc, ref XmlElement formElement, bool bVisible)
        {
            // With no form element to write into, nothing is saved, not even the base form
            // settings.
            if (formElement == null)
            {
                return;
            }

            // The base layout is written first, and the CommsTabs element is appended after it
            // under the same form element.
            base.SaveXML(ref doc, ref formElement, bVisible);

            // LoadXML looks for the names CommsTabs, Tab and DeviceUID, so these strings must stay
            // the same in both methods.
            XmlElement commsTabsNode = doc.CreateElement("CommsTabs");
            formElement.AppendChild(commsTabsNode);

            // Tabs are written from the last page to the first. On load, AddTab sorts after each
            // insertion, so the restored order comes from Sort and not from this order.
            for (int index = m_NavTabControl.Controls.Count - 1; index >= 0; index--)
            {
                XmlElement tabNode = doc.CreateElement("Tab");
                commsTabsNode.AppendChild(tabNode);

                DeviceTabPageCtrl ctrl = m_NavTabControl.Controls[index].Controls[0] as DeviceTabPageCtrl;

                // The device UID is the only key LoadXML uses to find the device again, so a tab
                // whose device is missing on load is not restored.
                BaseUID.SaveUIDToXML(ref doc, ref tabNode, "DeviceUID", ctrl.UID);

                // Each tab writes its own state under its Tab element, and LoadXML hands the same
                // element back to it.
                ctrl.SaveXML(ref doc, ref tabNode);
            }
        }

        /// <summary>
        /// The load xml.
        /// </summary>
        /// <param name="formElement">
        /// The form element.
        /// </param>
        public override void LoadXML(XmlElement formElement)
        {
            if (formElement == null)
            {
                return;
            }

            // The base layout is restored before any tabs are added.
            base.LoadXML(formElement);

            XmlElement commsTabsNode = formElement.SelectSingleNode("CommsTabs") as XmlElement;
            if (commsTabsNode != null)
            {
                foreach (XmlElement tabNode in commsTabsNode.ChildNodes)
                {
                    // Each tab is restored inside its own try, so one failing tab is logged and
                    // the remaining tabs are still restored.
                    try
                    {
                        DeviceTabPageCtrl ctrl = null;

                        // The cast gives null when the stored UID is not a DeviceUID, and then
                        // that tab is skipped.
                        DeviceUID duid = BaseUID.LoadUIDFromXML(tabNode, "DeviceUID") as DeviceUID;

                        if (duid != null)
                        {
                            // get the device from the provider and add the tab
                            IDevice device = m_DeviceProvider.GetDevice(duid);
                            // AddTab returns null when the provider has no such device. In that
                            // case the tab is silently left out and its saved state is never read.
                            ctrl = this.AddTab(device);
                        }

                        if (ctrl != null)
                        {
                            // The tab's saved state is applied only after AddTab has created and
                            // subscribed the control.
                            ctrl.LoadXML(tabNode);
                            m_RemoveTabButton.Enabled = true;
                        }
                    }
                    catch (Exception exception)
                    {
                        WindowsEvent.Log(exception);
                    }
                }
            }

            // Runs once at the end so the combo leaves out every device that now has a tab again.
            this.PopulateDevicesCombo();
        }

        /// <summary>
        /// Subscribes to user application events.
        /// </summary>
        /// <param name="iDP">
        /// The i dp.
        /// </param>
        /// <param name="hub">
        /// The hub.
        /// </param>
        /// <param name="itp"></param>
        public void Subscribe(IDeviceProvider iDP, BaseUISubscriptionHub hub, ITimeProvider itp)
        {
            // These fields must be set before PopulateDevicesCombo runs, because it reads the
            // provider.
            m_DeviceProvider = iDP;
            m_BaseUISubscriptionHub = hub;
            m_TimeProvider = itp;

            // The combo is filled before the hub handlers are registered, so later events only
            // ever update a combo that already exists.
            this.PopulateDevicesCombo();

            m_BaseUISubscriptionHub.SubscribeTo_DeviceInstanceAdded(this.DeviceInstanceAddedEventHandler, 0);
            m_BaseUISubscriptionHub.SubscribeTo_DeviceInstanceRemoved(this.DeviceInstanceRemovedEventHandler, 0);
            m_BaseUISubscriptionHub.SubscribeTo_DevicePropertyChanged(this.DevicePropertyUpdateEventHandler, 0);
        }

        /// <summary>
        /// The un subscribe.
        /// </summary>
        public override void UnSubscribe()
        {
            // Every tab control is released first so no tab stays subscribed to a device once the
            // window is unsubscribed.
            foreach (var item in m_NavTabControl.Controls)
            {
                NavTabPage page = item as NavTabPage;
                var dc = page.Controls[0] as DeviceTabPageCtrl;
                dc.UnSubscribe();
            }

            m_BaseUISubscriptionHub.UnSubscribeTo_DeviceInstanceAdded(this.DeviceInstanceAddedEventHandler);
            m_BaseUISubscriptionHub.UnSubscribeTo_DeviceInstanceRemoved(this.DeviceInstanceRemovedEventHandler);
            m_BaseUISubscriptionHub.UnSubscribeTo_DevicePropertyChanged(this.DevicePropertyUpdateEventHandler);

            // The base class is unsubscribed last, after this form has removed its own three
            // handlers from the hub.
            base.UnSubscribe();
        }

        /// <summary>
        /// Adds a tab to the tab control for the device provided.
        /// </summary>
        /// <param name="iDevice">
        /// The device for this tab.
        /// </param>
        /// <returns>
        /// The Device Tab Page Ctrl.
        /// </returns>
        private DeviceTabPageCtrl AddTab(IDevice iDevice)
        {
            // Stays null when no device is given, which LoadXML and the other callers treat as no
            // tab added.
            DeviceTabPageCtrl retVal = null;

            if (iDevice != null)
            {
                DeviceUID duid = iDevice.UID;
                // create the comms tab control
                retVal = new DeviceTabPageCtrl(iDevice.Name, m_TimeProvider);
                retVal.UID = duid;
                retVal.Subscribe(m_BaseUISubscriptionHub, iDevice, m_TimeProvider);
                // Anchored on all four sides with Dock set to None, so the control keeps its
                // margin and stretches with the page.
                retVal.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                retVal.Dock = System.Windows.Forms.DockStyle.None;
                // The 6 pixel offset here pairs with the 12 subtracted from the size below, giving
                // an equal margin on every side.
                retVal.Location = new System.Drawing.Point(6, 6);

                // create the tab window
                NavTabPage pg = new NavTabPage();
                pg.Text = iDevice.Name;
                // The page is added before it is measured, so its Width and Height are read after
                // the tab control has placed it.
                m_NavTabControl.Controls.Add(pg);

                // Setting the size of the control to the tab's size
                retVal.Size = new System.Drawing.Size(pg.Width - 12, pg.Height - 12);

                // Add the control to the tab control
                pg.Controls.Add(retVal);

                // The new tab is selected first and then Sort reorders the pages by its own rule.
                m_NavTabControl.SelectedTab = pg;
                m_NavTabControl.Sort();

                // Applies the current scheme's colours to the new tab's search box, the same step
                // SettingDayTimeColorsChanged performs for existing tabs.
                retVal.SetSearchTextBoxColors();
            }

            return retVal;
        }

        /// <summary>
        /// Removes all tabs from the tab control.
        /// </summary>
        private void RemoveAllTabs()
        {
            // Counting down means RemoveAt never shifts a page that has not been visited yet, and
            // each control is unsubscribed before its page is removed.
            for (int index = m_NavTabControl.Controls.Count - 1; index >= 0; index--)
            {
                (m_NavTabControl.Controls[index].Controls[0] as DeviceTabPageCtrl).UnSubscribe();
                m_NavTabControl.Controls.RemoveAt(index);
            }

            m_RemoveTabButton.Enabled = false;
        }

        /// <summary>
        /// Removes the tab control with the provided DeviceUID.
        /// </summary>
        /// <param name="duid">
        /// The duid.
        /// </param>
        private void RemoveTab(DeviceUID duid)
        {
            // A null UID removes nothing and leaves the button state unchanged.
            if (duid == null)
            {
                return;
            }

            // Counting down keeps the indexes valid for RemoveAt, and the loop stops at the first
            // page whose control has this UID.
            for (int index = m_NavTabControl.Controls.Count - 1; index >= 0; index--)
            {
                DeviceTabPageCtrl ctrl = m_NavTabControl.Controls[index].Controls[0] as DeviceTabPageCtrl;
                if (ctrl.UID == duid)
                {
                    ctrl.UnSubscribe();
                    m_NavTabControl.Controls.RemoveAt(index);
                    break;
                }
            }

            // The button is disabled only when the last tab is gone. Removing one of several tabs
            // leaves it enabled.
            if (m_NavTabControl.Controls.Count == 0)
            {
                m_RemoveTabButton.Enabled = false;
            }
        }

        /// <summary>
        /// Determines whether this tab is already added for a given device.
        /// </summary>
        /// <param name="duid">
        /// The duid.
        /// </param>
        /// <returns>
        /// The is tab already added.
        /// </returns>
        private bool IsTabAlreadyAdded(DeviceUID duid)
        {
            if (duid == null)
            {
                return false;
            }

            // A tab counts as added exactly when GetTabFromDeviceUid finds a control with this
            // UID.
            DeviceTabPageCtrl ctrl = this.GetTabFromDeviceUid(duid);

            return ctrl != null;
        }

        /// <summary>
        /// The get tab from device uid.
        /// </summary>
        /// <param name="duid">
        /// The duid.
        /// </param>
        /// <returns>
        /// The Device Tab Page Ctrl.
        /// </returns>
        private DeviceTabPageCtrl GetTabFromDeviceUid(DeviceUID duid)
        {
            if (duid == null)
            {
                return null;
            }

            DeviceTabPageCtrl retVal = null;
            // The loop does not stop at a match. Because it counts down, when several controls
            // share the UID the one with the lowest index is returned.
            for (int index = m_NavTabControl.Controls.Count - 1; index >= 0; index--)
            {
                DeviceTabPageCtrl ctrl = m_NavTabControl.Controls[index].Controls[0] as DeviceTabPageCtrl;

                if (ctrl.UID == duid)
                {
                    retVal = ctrl;
                }
            }

            return retVal;
        }

        /// <summary>
        /// The set tab name by device uid.
        /// </summary>
        /// <param name="duid">
        /// The duid.
        /// </param>
        /// <param name="name">
        /// The name.
        /// </param>
        private void SetTabName(DeviceUID duid, string name)
        {
            if (duid == null)
            {
                return;
            }

            bool updateTabs = false;
            for (int index = m_NavTabControl.Controls.Count - 1; index >= 0; index--)
            {
                var tab = m_NavTabControl.Controls[index] as NavTabPage;
                var ctrl = tab.Controls[0] as DeviceTabPageCtrl;

                // Only the first matching page is considered; the break below ends the search even
                // when the name is unchanged.
                if (ctrl.UID == duid)
                {
                    if (tab.Text != name)
                    {
                        tab.Text = name;
                        // The page caption and the control's own TabName are kept identical.
                        ctrl.TabName = name;
                        updateTabs = true;
                    }

                    break;
                }
            }

            if (updateTabs)
            {
                // Sort runs only when a caption actually changed, so repeated updates that carry
                // the same name do not reorder the tabs.
                m_NavTabControl.Sort();
            }
        }

        /// <summary>
        /// Used to determine whether this device instance has comms data and so we display it in the combo box.
        /// </summary>
        /// <param name="uid">
        /// The uid.
        /// </param>
        /// <returns>
        /// The is comms device.
        /// </returns>
        private bool IsCommsDevice(DeviceUID uid)
        {
            if (uid != null)
            {
                // Communications devices are recognised only by the concrete type of their UID. A
                // device whose UID type is not listed here never appears in the combo, and its
                // add, remove and rename events are ignored.
                if (uid is HeadingDeviceUID || uid is PitchRollDeviceUID || uid is ERA_DeviceUID
                    || uid is PositionDeviceUID || uid is TransceiverDeviceUID || uid is ReportDeviceUID
                    || uid is INSDeviceUID || uid is PANDeviceUID || uid is TODDeviceUID || uid is DepthDeviceUID
                    || uid is RCDDeviceUID || uid is SignalTowerDeviceUID || uid is iWandDeviceUID
                    || uid is SoundSpeedDeviceUID || uid is SystemStatusDeviceUID
                    || uid is AlarmReportDeviceUID || uid is GuidanceDeviceUID || uid is DeploymentMachineDeviceUID)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Populates the devices combo with all the available devices that have captured comms for this session.
        /// </summary>
        private void PopulateDevicesCombo()
        {
            // Until Subscribe has supplied the provider, the combo is left untouched.
            if (m_DeviceProvider == null)
            {
                return;
            }

            // update the working list to find devices that have comms and to show any name updates
            List<IDevice> devices = m_DeviceProvider.GetDeviceList();

            m_DevicesAvailableComboBox.HighlightOnUserModified = false;
            // The combo is cleared and rebuilt every time, so it always reflects the provider's
            // list and the tabs open right now.
            m_DevicesAvailableComboBox.Clear();

            // The placeholder always occupies index 0, so the combo is never empty and has a
            // neutral selection.
            m_DevicesAvailableComboBox.Add(new SelectDeviceItem());

            foreach (IDevice device in devices)
            {
                DeviceUID duid = device.UID;

                // For example, if the provider lists a heading device, a depth device that already
                // has a tab, and a device of an unlisted type, the combo ends up holding the
                // placeholder and the heading device only.
                if (this.IsCommsDevice(duid) && !this.IsTabAlreadyAdded(duid))
                {
                    m_DevicesAvailableComboBox.Add(device);
                }
            }

            // Resetting to the placeholder also raises the selection event, and that event adds
            // nothing because the placeholder is not a device.
            m_DevicesAvailableComboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Selects the required device tab.
        /// </summary>
        /// <param name="dUID">The device UID to select.</param>
        private void SelectDeviceTab(DeviceUID dUID)
        {
            // If no tab has this UID, the current selection is left unchanged.
            for (int index = m_NavTabControl.Controls.Count - 1; index >= 0; index--)
            {
                if (m_NavTabControl.Controls[index] is NavTabPage tabPage && (tabPage.Controls[0] as DeviceTabPageCtrl).UID == dUID)
                {
                    m_NavTabControl.SelectedTab = tabPage;
                    return;
                }
            }
        }

        /// <summary>
        /// Adds the comms for device.
        /// </summary>
        /// <param name="dUID">The array item.</param>
        public void AddOrRevealCommsForDevice(DeviceUID dUID)
        {
            // if the device doesn't already have a tab then add it.
            if (this.IsTabAlreadyAdded(dUID))
            {
                // A device that already has a tab is brought to the front rather than opened a
                // second time.
                this.SelectDeviceTab(dUID);
            }
            else
            {
                // If the provider returns null, AddTab adds no page, but the combo is still
                // rebuilt.
                IDevice device = m_DeviceProvider.GetDevice(dUID);
                this.AddTab(device);
                this.PopulateDevicesCombo();
                m_RemoveTabButton.Enabled = true;
            }

            m_RemoveTabButton.Enabled = true;
        }

        /// <summary>
        /// Handles the day time colors changed event.
        /// </summary>
        protected override void SettingDayTimeColorsChanged()
        {
            // The base colours are applied first, then this form's own controls are recoloured on
            // top of them.
            base.SettingDayTimeColorsChanged();

            // Set the proteus colors for the combo boxes and text boxes on this form.
            int colors = Settings.Default.ColourScheme;
            // Recolours the combo boxes among this form's controls.
            UACHelper.SetProteusComboColours(this.Controls, colors);

            // Reset the device tab colors.
            for (int index = m_NavTabControl.Controls.Count - 1; index >= 0; index--)
            {
                var obj = m_NavTabControl.Controls[index] as NavTabPage;
                var ctrl = obj.Controls[0] as DeviceTabPageCtrl;

                // Check as the tab may not be a DeviceTabPageCtrl
                if (ctrl != null)
                {
                    ctrl.SetSearchTextBoxColors();
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// true if managed resources should be disposed; otherwise, false.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Only managed disposal releases the designer container; base.Dispose runs in every
            // case.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_RemoveTabButton = new Ixmebex.UIControls.StandardButton();
            this.lblDevice = new System.Windows.Forms.Label();
            this.vsTabDrawer1 = new Ixmebex.UIControls.VsTabDrawer();
            this.roundedTabDrawer1 = new Ixmebex.UIControls.RoundedTabDrawer();
            this.m_NavTabControl = new Ixmebex.UIControls.NavTabControl();
            this.standardGroupBox1 = new Ixmebex.UIControls.StandardGroupBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.standardLabel2 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel1 = new Ixmebex.UIControls.StandardLabel();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.m_DevicesAvailableComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.standardGroupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // m_PrintButton
            // 
            this.m_PrintButton.Location = new System.Drawing.Point(720, 369);
            // 
            // m_CloseButton
            // 
            this.m_CloseButton.Location = new System.Drawing.Point(802, 369);
            // 
            // m_RemoveTabButton
            // 
            this.m_RemoveTabButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.m_RemoveTabButton.BackColor = System.Drawing.Color.Transparent;
            this.m_RemoveTabButton.BorderWidth = 2;
            this.m_RemoveTabButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_RemoveTabButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_RemoveTabButton.Checked = false;
            this.m_RemoveTabButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_RemoveTabButton.Enabled = false;
            this.m_RemoveTabButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_RemoveTabButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_RemoveTabButton.HideImageWhenDisabled = false;
            this.m_RemoveTabButton.HorizontalImageOverlapWithText = 0;
            this.m_RemoveTabButton.Image = null;
            this.m_RemoveTabButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_RemoveTabButton.InsideBorderMargin = 2;
            this.m_RemoveTabButton.Label = "Remove Active Tab";
            this.m_RemoveTabButton.Location = new System.Drawing.Point(208, 369);
            this.m_RemoveTabButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_RemoveTabButton.Name = "m_RemoveTabButton";
            this.m_RemoveTabButton.OrangeLook = false;
            this.m_RemoveTabButton.PressShift = 2;
            this.m_RemoveTabButton.Size = new System.Drawing.Size(142, 60);
            this.m_RemoveTabButton.TabIndex = 2;
            this.m_RemoveTabButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_RemoveTabButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_RemoveTabButton.Toggle = false;
            this.m_RemoveTabButton.UseButtonPressedBorderColour = true;
            this.m_RemoveTabButton.VerticalTextShift = 0;
            // 
            // lblDevice
            // 
            this.lblDevice.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.lblDevice.AutoSize = true;
            this.lblDevice.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblDevice.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblDevice.Location = new System.Drawing.Point(16, 369);
            this.lblDevice.Name = "lblDevice";
            this.lblDevice.Size = new System.Drawing.Size(155, 15);
            this.lblDevice.TabIndex = 4;
            this.lblDevice.Text = "Add New Comms View Tab";
            this.lblDevice.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_NavTabControl
            // 
            this.m_NavTabControl.ActiveColor = System.Drawing.Color.Black;
            this.m_NavTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_NavTabControl.BackColor = System.Drawing.Color.Black;
            this.m_NavTabControl.BorderColor = System.Drawing.Color.Black;
            this.m_NavTabControl.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_NavTabControl.HighlightColor = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127)))));
            this.m_NavTabControl.ImageIndex = 0;
            this.m_NavTabControl.ImageList = null;
            this.m_NavTabControl.InactiveColor = System.Drawing.Color.Black;
            this.m_NavTabControl.Location = new System.Drawing.Point(10, 12);
            this.m_NavTabControl.Name = "m_NavTabControl";
            this.m_NavTabControl.ScrollButtonStyle = Ixmebex.UIControls.NavScrollButtonStyle.ArrowButtonsLeft;
            this.m_NavTabControl.SelectedIndex = -1;
            this.m_NavTabControl.SelectedTab = null;
            this.m_NavTabControl.ShadowColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(80)))), ((int)(((byte)(80)))));
            this.m_NavTabControl.Size = new System.Drawing.Size(872, 350);
            this.m_NavTabControl.TabDock = System.Windows.Forms.DockStyle.Top;
            this.m_NavTabControl.TabDrawer = this.roundedTabDrawer1;
            this.m_NavTabControl.TabFont = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_NavTabControl.TabIndex = 0;
            // 
            // standardGroupBox1
            // 
            this.standardGroupBox1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.standardGroupBox1.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox1.Controls.Add(this.pictureBox2);
            this.standardGroupBox1.Controls.Add(this.pictureBox1);
            this.standardGroupBox1.Controls.Add(this.standardLabel2);
            this.standardGroupBox1.Controls.Add(this.standardLabel1);
            this.standardGroupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox1.Location = new System.Drawing.Point(365, 368);
            this.standardGroupBox1.Name = "standardGroupBox1";
            this.standardGroupBox1.Size = new System.Drawing.Size(190, 57);
            this.standardGroupBox1.TabIndex = 6;
            this.standardGroupBox1.TabStop = false;
            this.standardGroupBox1.Text = "Legend";
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            this.pictureBox2.Location = new System.Drawing.Point(155, 28);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(24, 14);
            this.pictureBox2.TabIndex = 1;
            this.pictureBox2.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Lime;
            this.pictureBox1.Location = new System.Drawing.Point(63, 28);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(24, 14);
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            // 
            // standardLabel2
            // 
            this.standardLabel2.AutoSize = true;
            this.standardLabel2.BackColor = System.Drawing.Color.Black;
            this.standardLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel2.Location = new System.Drawing.Point(98, 27);
            this.standardLabel2.Name = "standardLabel2";
            this.standardLabel2.Size = new System.Drawing.Size(55, 15);
            this.standardLabel2.TabIndex = 0;
            this.standardLabel2.Text = "Transmit";
            // 
            // standardLabel1
            // 
            this.standardLabel1.AutoSize = true;
            this.standardLabel1.BackColor = System.Drawing.Color.Black;
            this.standardLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel1.Location = new System.Drawing.Point(10, 27);
            this.standardLabel1.Name = "standardLabel1";
            this.standardLabel1.Size = new System.Drawing.Size(51, 15);
            this.standardLabel1.TabIndex = 0;
            this.standardLabel1.Text = "Receive";
            // 
            // elementHost1
            // 
            this.elementHost1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.elementHost1.Location = new System.Drawing.Point(19, 396);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(174, 26);
            this.elementHost1.TabIndex = 53;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.m_DevicesAvailableComboBox;
            // 
            // CommsViewerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(894, 436);
            this.Controls.Add(this.elementHost1);
            this.Controls.Add(this.standardGroupBox1);
            this.Controls.Add(this.m_RemoveTabButton);
            this.Controls.Add(this.m_NavTabControl);
            this.Controls.Add(this.lblDevice);
            this.Location = new System.Drawing.Point(0, 0);
            this.MinimumSize = new System.Drawing.Size(910, 470);
            this.Name = "CommsViewerForm";
            this.Text = "Comms Viewer";
            this.Controls.SetChildIndex(this.lblDevice, 0);
            this.Controls.SetChildIndex(this.m_NavTabControl, 0);
            this.Controls.SetChildIndex(this.m_PrintButton, 0);
            this.Controls.SetChildIndex(this.m_CloseButton, 0);
            this.Controls.SetChildIndex(this.m_RemoveTabButton, 0);
            this.Controls.SetChildIndex(this.standardGroupBox1, 0);
            this.Controls.SetChildIndex(this.elementHost1, 0);
            this.standardGroupBox1.ResumeLayout(false);
            this.standardGroupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        #region Nested type: SelectDeviceItem

        /// <summary>
        /// The select device item.
        /// </summary>
        [Serializable]
        public class SelectDeviceItem
        {
            /// <summary>
            /// The to string.
            /// </summary>
            /// <returns>
            /// The System.String.
            /// </returns>
            public override string ToString()
            {
                // This text is shown for the placeholder that PopulateDevicesCombo puts at index
                // 0. Because the placeholder is not an IDevice, choosing it never opens a tab.
                return "«Select Device»";
            }
        }

        #endregion

    }
}
