/*
 * Builds the interrogate-channel context menu for a beacon row, supplies the choice lists for
 * editable beacon table cells, and handles the Apply, Get Status and Set Status buttons. Menu
 * building and combo-box enumeration look up the device, its properties and the acoustic
 * configuration engine through m_DeviceProvider, keyed by a BeaconDeviceUID built from the row id.
 * The button handlers first check the lock or redundancy state and then gather the selected rows.
 * They build one BeaconProperties per beacon with a CommandMode and pass the whole batch to the
 * property controller in a single UpdateDeviceProperties call. Each user action is written to
 * m_UserTransactionLog, and exceptions are logged through WindowsEvent rather than passed on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SystemMaths = System.Math;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.ApplicationSettings;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.NReferenceFrame;
using Ixmebex.Helpers;
using Ixmebex.SystemManager;
using Ixmebex.WpfControls;
using System.Collections;
using System.Linq.Expressions;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.UID;
using Ixmebex.UI;
using Ixmebex.Acoustics;

namespace Ixmebex.BeaconSetup
{
  /// <summary>
  /// Interaction logic for BeaconControlPanel.xaml
  /// </summary>
  public partial class BeaconControlPanel : UserControl
  {
    #region Sub-menu Item Methods

    /// <summary>
    /// Creates the interrogate menu items.
    /// </summary>
    /// <param name="iBeacon">The beacon.</param>
    /// <param name="beaconProperties">The beacon properties.</param>
    /// <returns>MenuItem.</returns>
    private MenuItem CreateInterrogateMenuItems(IBeacon iBeacon, BeaconProperties beaconProperties)
    {
      // The beacon object is also read as IDevice so that its DeviceType can pick which
      // first-level menus are built.
      IDevice device = iBeacon as IDevice;

      // Root container whose Items become the first-level menus; its own header is a NameIDPair
      // with id 0. First-level group headers use ids -1 to -5, which keeps them apart from the
      // Advanced entries, whose ids are 1 and 2.
      MenuItem menuRoot = CreateMenuItem("Root", 0);

      /// CIS Interrogates
      int idAddress = iBeacon.Address.Value;

      /// HPR/HPRB and PGT specific.
      if (device.DeviceType == typeof(HPR) || device.DeviceType == typeof(PGT))
      {
        // HPR and PGT list one second-level entry per available address, using each address's
        // channel information as the header rather than an interrogate channel.
        MenuItem hprMenuItem = CreateMenuItem("HPR", -1, FirstLevelSubMenuWidth);

        menuRoot.Items.Add(hprMenuItem);

        foreach (Beacon_Address address in beaconProperties.AvailableAddresses)
        {
          MenuItem channelItem = CreateMenuItem(address.ChannelInformation, SecondLevelSubMenuWidth);
          hprMenuItem.Items.Add(channelItem);
        }      
      }
      else if (device.DeviceType == typeof(WSM) || device.DeviceType == typeof(WSM6))
      {
        MenuItem wsmMenuItem = CreateMenuItem("Channel", -1, FirstLevelSubMenuWidth);

        // A quick-set channel gives a single entry taken from the beacon's own interrogate
        // channel; otherwise every interrogate channel known for this address is listed. The
        // Channel group is added even when it ends up empty.
        if (beaconProperties.Address.ChannelInformation is IQuickSetChannel)
        { 
          MenuItem channelItem = CreateMenuItem(iBeacon.InterrogateChannel, SecondLevelSubMenuWidth);
          wsmMenuItem.Items.Add(channelItem);
        }
        else
        {
          List<ChannelInformation> channelInfo = beaconProperties.GetChannelInfoForAddress(idAddress, false);
          foreach (ChannelInformation channel in channelInfo)
          {
            MenuItem channelItem = CreateMenuItem(channel.InterrogateChannel, SecondLevelSubMenuWidth);
            wsmMenuItem.Items.Add(channelItem);
          }
        }

        menuRoot.Items.Add(wsmMenuItem);
      }
      else
      {
        /// DPT and DPTi CIS-only configurations
        if ((device.DeviceType == typeof(DPT) || device.DeviceType == typeof(DPTi))
          && beaconProperties.Address.ChannelInformation is IQuickSetChannel)
        {
            // DPT and DPTi with a quick-set channel get only a CIS group holding the beacon's
            // single interrogate channel. NanoResponder matches neither branch here, so it gets no
            // channel groups at all and can only gain the responder menu below.
            MenuItem cisMenuItem = CreateMenuItem("CIS", -1, FirstLevelSubMenuWidth);
            MenuItem channelItem = CreateMenuItem(iBeacon.InterrogateChannel, SecondLevelSubMenuWidth);
            cisMenuItem.Items.Add(channelItem);

            menuRoot.Items.Add(cisMenuItem);
        }
        else if (device.DeviceType != typeof(NanoResponder))
        {
          // The four groups are filled from one channel list and added to the root only
          // afterwards, subject to the product and navigation checks further down.
          MenuItem cisMenuItem = CreateMenuItem("CIS", -1, FirstLevelSubMenuWidth);
          MenuItem iisMenuItem = CreateMenuItem("IIS", -2, FirstLevelSubMenuWidth);
          MenuItem nav24MenuItem = CreateMenuItem("NAV WB2", -3, FirstLevelSubMenuWidth);
          MenuItem nav292MenuItem = CreateMenuItem("NAV WB2+", -4, FirstLevelSubMenuWidth);

          List<ChannelInformation> channelInfo = beaconProperties.GetChannelInfoForAddress(idAddress, false);

          /// GetChannelInfoForAddress should return the channelInfo items in the following order
          /// => CIS, IIS, NAV WB2+, NAV WB2. This is controlled by the enumeration InterrogateTypes & ReplyChannelTypes 
          /// which sets the value of channelInfo.IsCommon

          foreach (ChannelInformation channel in channelInfo)
          {
            // Sorting is by the channel's text: text containing CIS goes to CIS and stops there,
            // so text containing both CIS and IIS never reaches the IIS group, and text containing
            // neither is left for the NAV loops.
            if (channel.ToString().Contains("CIS"))
            {
              MenuItem channelItem = CreateMenuItem(channel.InterrogateChannel, SecondLevelSubMenuWidth);
              cisMenuItem.Items.Add(channelItem);
            }
            else if (channel.ToString().Contains("IIS"))
            {
              MenuItem channelItem = CreateMenuItem(channel.InterrogateChannel, SecondLevelSubMenuWidth);
              iisMenuItem.Items.Add(channelItem);
            }
          }

          // NAV groups are chosen by signal type rather than by text, so one channel can appear
          // both in a CIS or IIS group and in a NAV group.
          foreach (ChannelInformation channel in channelInfo)
          {
            if (channel.InterrogateChannel.SignalType == SignalType.Wideband2Navigation)
            {
              MenuItem channelItem = CreateMenuItem(channel.InterrogateChannel, SecondLevelSubMenuWidth);
              nav24MenuItem.Items.Add(channelItem);
            }
          }

          // Each NAV group always ends with an Advanced entry, with id 1 for NAV WB2 and id 2 for
          // NAV WB2+, placed after the real channels.
          nav24MenuItem.Items.Add(CreateMenuItem(new NameIDPair("Advanced...", 1), SecondLevelSubMenuWidth));


          foreach (ChannelInformation channel in channelInfo)
          {
            if (channel.InterrogateChannel.SignalType == SignalType.Wideband2PlusNavigation)
            {
              MenuItem channelItem = CreateMenuItem(channel.InterrogateChannel, SecondLevelSubMenuWidth);
              nav292MenuItem.Items.Add(channelItem);
            }
          }

          nav292MenuItem.Items.Add(CreateMenuItem(new NameIDPair("Advanced...", 2), SecondLevelSubMenuWidth));

          // CIS is shown only when the beacon has navigation enabled and the product supports CIS.
          // IIS is added unconditionally in this branch, even if no IIS channel was found.
          if (IsNavigationBitEnabled(iBeacon) && ProductSettings.SupportsCIS())
          {
            menuRoot.Items.Add(cisMenuItem);
          }
          menuRoot.Items.Add(iisMenuItem);

          /// Add NAV WB2 and NAV WB2+ menus to Long Range devices or PVT
          if (beaconProperties.Functionality.Contains(Functionality.Long_Range_Navigation) || device.DeviceType == typeof(PVT))
          {
            // Beyond long-range or PVT, the NAV menus also need multi-user support and a system
            // index above zero.
            if (ProductSettings.SupportsMultiUser() && s__nSystemIndex > 0)
            {
              // More than one item means at least one real channel besides the Advanced entry. For
              // example, a group with two NAV WB2 channels plus Advanced has 3 items and is shown,
              // while a group with only Advanced has 1 item and is left out.
              if (nav24MenuItem.Items.Count > 1)
              {
                menuRoot.Items.Add(nav24MenuItem);
              }
              if (nav292MenuItem.Items.Count > 1)
              {
                menuRoot.Items.Add(nav292MenuItem);
              }
            }
          }

        }
      }

      try
      {
        // Responder menus are offered only when the product supports responders and the device is
        // none of the four types listed here.
        if (ProductSettings.SupportsResponders() && device.DeviceType != typeof(Marker6)
         && device.DeviceType != typeof(SST6)
         && device.DeviceType != typeof(RT_6)
         && device.DeviceType != typeof(RT_6_6000)
          )
        {
          // There are two routes to the menu. A Type 4 beacon with navigation enabled qualifies
          // whatever its type or reply channel. Any other beacon qualifies only if it is none of
          // the listed types and its reply channel is not a WidebandCommonReplyChannel.
          if ((iBeacon.IsType4Beacon() && IsNavigationBitEnabled(iBeacon))
            || (device.DeviceType != typeof(PVT)
               && device.DeviceType != typeof(AvTrak2)
               && device.DeviceType != typeof(AODC)
               && device.DeviceType != typeof(SST)
               && device.DeviceType != typeof(OBC)
               && device.DeviceType != typeof(LRT)
               && iBeacon.ReplyChannel.ChannelType != typeof(WidebandCommonReplyChannel)))
          {

            /// Responder Menu Items
            MenuItem respMenuItem = CreateMenuItem("Responder", -5, FirstLevelSubMenuWidth);
            List<string> serialPorts = new List<string>();
            // A Ranger2 Mini with ESH offers only the one fixed trigger port name. Other products
            // offer one entry per serial port reported for Trigger, each prefixed with
            // s_ResponderPrefix, so a port named COM3 appears as that prefix followed by COM3.
            if (ProductSettings.IsRanger2MiniWithESH())
            {
              MenuItem portItem = CreateMenuItem(s_sESHTriggerPortName, SecondLevelSubMenuWidth);
              respMenuItem.Items.Add(portItem);
            }
            else
            {
              serialPorts.AddRange(m_DeviceProvider.GetAvailableSerialPorts("Trigger"));
              foreach (string port in serialPorts)
              {
                string responderPort = s_ResponderPrefix + port;

                MenuItem respItem = CreateMenuItem(responderPort, SecondLevelSubMenuWidth);
                respMenuItem.Items.Add(respItem);
              }
            }

            // The responder group joins the root only after all its port entries are built, so an
            // exception while listing ports leaves it off. The catch below logs that
            // exception, and the menu built so far is still returned.
            menuRoot.Items.Add(respMenuItem);
          }
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }


      return menuRoot;
    }

    /// <summary>
    /// Reports whether navigation counts as enabled for the beacon. An empty Functionality list
    /// counts as enabled unless the device is WRT, PGT6, RT_6, Marker6 or RT_6_6000; for those, and
    /// for any non-empty list, the list must contain Navigation. For example, a DPT with an empty
    /// list gives true and a WRT with an empty list gives false. A null beacon, or one that is not
    /// also an IDevice, gives false.
    /// </summary>
    private bool IsNavigationBitEnabled(IBeacon iBeacon)
    {
      IDevice device = iBeacon as IDevice;

      if (iBeacon == null || device == null) return false;

      bool fIsNavigationEnabledOnDevice = false;
      if (iBeacon.GetCurrentSettings().Functionality.Count == 0
        && device.DeviceType != typeof(WRT)
        && device.DeviceType != typeof(PGT6)
        && device.DeviceType != typeof(RT_6)
        && device.DeviceType != typeof(Marker6)
        && device.DeviceType != typeof(RT_6_6000))
      {
        fIsNavigationEnabledOnDevice = true;
      }
      else
      {
        fIsNavigationEnabledOnDevice = iBeacon.GetCurrentSettings().Functionality.Contains(Functionality.Navigation);
      }

      return fIsNavigationEnabledOnDevice;
    }

    #region SubMenu Creation Helpers

    /// <summary>
    /// Creates the menu item.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="id">The identifier.</param>
    /// <param name="dWidth">The width.</param>
    /// <returns>MenuItem.</returns>
    private MenuItem CreateMenuItem(string name, long id, double dWidth = double.NaN)
    {
      // The header is a NameIDPair, so the name and id stay together on the item. The default NaN
      // width leaves WPF to size the item automatically.
      MenuItem item = new MenuItem()
      {
        Header = new NameIDPair(name, id),
        Width = dWidth
      };

      return item;
    }

    /// <summary>
    /// Creates the menu item.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <param name="dWidth">The width.</param>
    /// <returns>MenuItem.</returns>
    private MenuItem CreateMenuItem(object data, double dWidth = double.NaN)
    {
      // Any object can be the header, such as a channel, a NameIDPair or a port string, and the
      // item displays and holds that object itself; NaN again means automatic width.
      MenuItem item = new MenuItem()
      {
        Header = data,
        Width = dWidth
      };

      return item;
    }

    #endregion

    #endregion SubMenu Item Methods

    #region ComboBox Item Enumeration Methods

    /// <summary>
    /// Returns the choices for a combo-box cell, chosen by the column identifier and by the beacon
    /// whose UID value is id; wpfTable is used only for the Deployment column. If the reference
    /// frame, device or beacon cannot be resolved, or the column is unknown, an empty list comes
    /// back. Any exception is logged, and the list held at that moment is returned.
    /// </summary>
    private List<object> GeneralComboBoxEnumerationHandler(WpfTable wpfTable, string columnIdentifier, long id)
    {
      List<object> menuItemList = new List<object>();

      try
      {
        BeaconDeviceUID deviceUID = new BeaconDeviceUID(id);
        IReferenceFrame referenceFrame = m_ReferenceFrameManager.GetReferenceFrame(deviceUID);
        IDevice device = m_DeviceProvider.GetDevice(deviceUID);
        IBeacon iBeacon = device as IBeacon;

        if (referenceFrame == null || device == null || iBeacon == null)
        {
          return menuItemList;
        }

        string beaconName = referenceFrame.GetName();
        // The click is logged only after all three lookups succeed, and the entry includes the
        // beacon's name and the column identifier.
        m_UserTransactionLog.LogUserTransaction("Beacon Table : ComboBox Clicked : " + beaconName + " " + columnIdentifier);

        // Properties that are not BeaconProperties end the lookup here with an empty list.
        BeaconProperties iBeaconProperties = device.GetPropertiesCopy() as BeaconProperties;

        if (iBeaconProperties == null)
        {
          return menuItemList;
        }

        Acoustics.Interfaces.IChannel iChannel = null;
        IQuickSetChannel quickSetChannel = null;

        // The helper cases replace the list outright, while the other cases add to the empty list
        // created above.
        switch (columnIdentifier)
        {
          case "Deployment":
            {
              menuItemList = GetDeploymentComboItems(wpfTable, deviceUID);
              break;
            }

          case "TcvrPower":
            {
              menuItemList = GetAllTransceiverPowers(iBeacon, iBeaconProperties);
              break;
            }

          case "TcvrRxGain":
            {
              menuItemList = GetAllTransceiverRxGains(iBeaconProperties);
              break;
            }

          case "TcvrTelemetry":
            {
              menuItemList = GetAllDownTelemetries(iBeaconProperties);
              break;
            }

          case "BeaconPower":
            {
              menuItemList = GetAllBeaconPowers(iBeaconProperties);
              break;
            }

          case "BeaconRxGain":
            {
              menuItemList = GetAllBeaconRxGains(iBeaconProperties);
              break;
            }

          case "BeaconTelemetry":
            {
              menuItemList = GetAllUpTelemetries(iBeaconProperties);
              break;
            }

          case "TelemTcvr":
            {
              // Every device registered under the transceiver UID type is offered, cast to
              // ITransceiver, in the order the provider returns them.
              IEnumerable<IDevice> telemtryList = m_DeviceProvider.GetDevicesByType(typeof(TransceiverDeviceUID));

              foreach (var button in telemtryList)
              {
                ITransceiver transceiver = button as ITransceiver;
                menuItemList.Add(transceiver);
              }

              break;
            }

          case "TATms":
            {
              // Turnaround choices follow the interrogate channel now held in the Main tab's
              // InterrogateChannel cell. The order of preference is a quick-set channel on the
              // beacon's address, then that cell's channel, then a fixed list chosen by properties
              // type.
              var interrogateChannel = GetCell(BeaconTab.Main, id, "InterrogateChannel");
              iChannel = interrogateChannel.GetData() as Acoustics.Interfaces.IChannel;
              quickSetChannel = iBeacon.Address.ChannelInformation as IQuickSetChannel;     
              if (quickSetChannel != null)
              {
                // A quick-set channel gives exactly one choice, computed from the current
                // responder trigger. F1 formats with one decimal place, so 30 becomes 30.0 and
                // 12.34 becomes 12.3, using the current culture's decimal separator.
                menuItemList.Add((quickSetChannel.GetTurnAroundTime(iBeacon.GetCurrentSettings().ResponderTrigger)).ToString("F1"));
              }
              else if(iChannel != null)
              {
                // A DMB beacon on a common interrogate is limited to the single fixed value below.
                // In all other cases the configuration engine is asked for the times, and it is
                // told whether the beacon is Type 4.
                if (iBeaconProperties.IsDmb && m_DeviceProvider.GetAcousticConfigurationEngine().IsCommonInterrogate(iChannel))
                {
                  List<double> turnaroundTimes = new List<double>();
                  turnaroundTimes.Add(240);
                  foreach (double item in turnaroundTimes)
                  {
                    menuItemList.Add(item.ToString("F1"));
                  }
                }
                else
                {
                  foreach (double item in m_DeviceProvider.GetAcousticConfigurationEngine().GetTurnAroundTimesFromInterrogate(iChannel, iBeacon.IsType4Beacon()))
                  {
                    menuItemList.Add(item.ToString("F1"));
                  }
                }
              }
              else
              {
                /// Add all the possible types as we don't know which editor is going to be created yet to make the menu item.
                /// GIRs type transceivers are the exception to this.
                List<double> turnAroundTimes = new List<double>();

                // With no channel known, the list depends on the properties type.
                // WidebandSubMini6Properties and WidebandSubMiniProperties get all of
                // S_6GirsTurnAroundTimes when Type 4, and otherwise only index 1 of
                // S_5GirsTurnAroundTimes. Other IType4Properties get all of
                // S_6GirsTurnAroundTimes, and everything else gets all of S_5GirsTurnAroundTimes.
                if (iBeaconProperties is WidebandSubMini6Properties || iBeaconProperties is WidebandSubMiniProperties)
                {
                  if (iBeacon.IsType4Beacon())
                  {
                    turnAroundTimes.AddRange(AcousticConfigurationEngine.S_6GirsTurnAroundTimes);
                  }
                  else
                  {
                    turnAroundTimes.Add(AcousticConfigurationEngine.S_5GirsTurnAroundTimes[1]);
                  }
                }
                else if (iBeaconProperties is IType4Properties)
                {
                  turnAroundTimes.AddRange(AcousticConfigurationEngine.S_6GirsTurnAroundTimes);
                }
                else
                {
                  turnAroundTimes.AddRange(AcousticConfigurationEngine.S_5GirsTurnAroundTimes);
                }

                foreach (double item in turnAroundTimes)
                {
                  menuItemList.Add(item.ToString("F1"));
                }
              }

              break;
            }

          case "ReplyChannel":
            {
              // SST, and OBC or LRT, get fixed reply-channel sets from the frequency chart, each
              // limited to one channel type and one frequency band. All other devices get the
              // reply channels the engine allows for the interrogate channel now in the table and
              // this beacon's address.
              if (device.DeviceType == typeof(SST))
              {
                foreach (IChannel channel in FrequencyChart.GetChannelsOfType(new Type[] { typeof(SSTReplyChannel) }, Frequency_Band.MF))
                {
                  menuItemList.Add(channel);
                }
              }
              else if (device.DeviceType == typeof(OBC) || device.DeviceType == typeof(LRT))
              {
                foreach (IChannel channel in FrequencyChart.GetChannelsOfType(new Type[] { typeof(OBCReplyChannel) }, Frequency_Band.LF))
                {
                  menuItemList.Add(channel);
                }
              }
              else
              {
                iChannel = GetCell(BeaconTab.Main, id, "InterrogateChannel").GetData() as Acoustics.Interfaces.IChannel;
                menuItemList.AddRange(m_DeviceProvider.GetAcousticConfigurationEngine().GetReplyChannelsForInterrogate(iChannel, iBeaconProperties.Address.Value, false));
              }

              break;
            }

          case "PulsePositionMode":
            {
              menuItemList.AddRange(GetAllPulsePositionModes(iBeacon, iBeaconProperties));
              break;
            }

          case "SensorBeaconStyle":
            {
              menuItemList.AddRange(GetAllBeaconStyles(iBeaconProperties));
              break;
            }

          case "SensorDepthAiding":
            {
              // Depth aiding offers whatever depth devices the beacon's reference frame lists as
              // available.
              menuItemList.AddRange(referenceFrame.Data.AvailableDepthDevices);
              break;
            }

          case "Activity Time":
            {
              menuItemList.AddRange(ActivityTimeHelper.GetActivityTimes());
              break;
            }
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }

      return menuItemList;
    }

    #endregion ComboBox Item Enumeration Methods
    #region Event Handlers
    /// <summary>
    /// Applies all pending table edits. Only the redundancy master may apply; any other instance
    /// shows the lock message and changes nothing.
    /// </summary>
    private void m_ApplyChangesButton_Click(object sender, System.EventArgs e)
    {
      if (!Redundancy.IsMaster)
      {
        UILockedWarningMessage(UILockState.GetLockMessage());
        return;
      }

      try
      {

        m_UserTransactionLog.LogUserTransaction("Beacon Table Apply Button pressed");
        // This focus change runs before any value is read. Tracking deployment changes are then
        // applied before the modified cell values.
        ForceChangeFocus();

        ApplyTrackingDeploymentChanges();
        ApplyAllModifiedCellValues();

        DeselectAllRows();
        EnableDisableApplyButton(true);

        // reset m_LastUserModifiedInterrogateReplyList since we have applied all changes
        m_LastUserModifiedInterrogateReplyList.Clear();

        // Under a UI lock some cells can stay modified after applying, and if any do, the user is
        // told that not all fields were applied.
        if (UILockState.IsUILocked())
        {
          if (IsAtLeastOneCellModified())
          {
            WpfMessage.ShowDialog(UILockState.GetNotAllFieldsWereAppliedMessage(), WpfMessageBoxStyle.Alert, Window.GetWindow(this), true);
          }
        }

      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }
    }
    /// <summary>
    /// Requests status from each selected Main-tab beacon by sending default properties marked
    /// CommandMode.Get, so no edited table values are sent. The request is refused under a UI
    /// lock, and refused outright when no selected beacon has telemetry or all selected rows are of
    /// the listed types.
    /// </summary>
    private void m_GetStatusButton_Click(object sender, System.EventArgs e)
    {
      if (UILockState.IsUILocked())
      {
        UILockedWarningMessage(UILockState.GetLockMessage());
        return;
      }

      try
      {
        if (AllSelectedBeaconsDontHaveTelemetry() || AllSelectedRowsAre_WSM_WSM6_HPR_Nano_AODC_SST_OBC_LRT())
        {
          ShowIncompatibleTelemetryMessage_NoOperationDone();

          return;
        }

        List<DataRowState> allSelectedRows = GetAllSelectedRowsInMainTab();
        List<BeaconProperties> resetProperties = new List<BeaconProperties>();
        List<string> incompatibleBeaconNames = new List<string>();

        // Each compatible beacon adds one properties object to the batch, and incompatible ones
        // are only collected by name. A beacon that resolves to null is passed over without any
        // message.
        foreach (DataRowState rowState in allSelectedRows)
        {
          BeaconDeviceUID id = new BeaconDeviceUID(rowState.ID);
          var beacon = m_DeviceProvider.GetDevice(id);
          IBeacon iBeacon = beacon as IBeacon;
          string name = m_ReferenceFrameManager.GetReferenceFrame(id).GetName();

          if (IsCompatibleTelemetryPossible(iBeacon))
          {
            if (beacon != null && iBeacon != null)
            {
              BeaconProperties beaconProps = iBeacon.GetCurrentSettings();

              //Beacon power and gain fields in the window should default to the absolute maximum levels of the pressure rated transceiver 
              //without any reference to the beacon pressure rating when set to NULL (clear defaults).
              //However, due to the unfortunate combined power and gain object retained from the UI table architecture, I have to set 
              //the power and gain from the transceiver telemetry within the default properties for the beacon within these callbacks.

              BeaconProperties beaconBeaconProps = iBeacon.GetDefaultProperties<BeaconProperties>();

              //Only apply defaults if we are using the new power / gain selection method.
              if (m_AppSerializer != null && m_AppSerializer.GetSettingsData("DeviceManager", "OperatingRangePowerAndGain") == "true")
              {
                // The operating-range method is used only when the DeviceManager setting
                // OperatingRangePowerAndGain is exactly the string true. Any other value, or a
                // missing serializer, falls back to the engine's fixed transceiver defaults. Under
                // the new method, the transceiver's 6G flag, the generation and the transducer
                // type choose the default power and gain.
                bool transceiver6G = iBeacon.TelemetryTransceiver.GetCurrentSettings().Is6GTransceiver;

                //For LifePO3 beacons, we need to use the LifePO3 acoustic configuration engine (acoustic configurations differ).
                if (beaconProps.Generation == DeviceGeneration.GenerationII)
                {
                  // Generation II beacons take their defaults from LPTBeaconProperties instead,
                  // replacing the object fetched above.
                  beaconBeaconProps = iBeacon.GetDefaultProperties<LPTBeaconProperties>();
                }

                // With an MRT telemetry transceiver, the defaults are kept as fetched, and no
                // power or gain is set.
                if (!IsTransceiverMRT(beaconProps?.TelemetryTranceiver))
                {
                  beaconBeaconProps.SetDefaultPowerAndGain(transceiver6G, beaconProps.Generation, beaconProps.TransducerType);
                }
              }
              else
              {
                //Use the old system.
                beaconBeaconProps.TransceiverGain = m_DeviceProvider.GetAcousticConfigurationEngine().GetDefaultTransceiverGain();
                beaconBeaconProps.TransceiverRangingPower = m_DeviceProvider.GetAcousticConfigurationEngine().GetDefaultTransceiverPower();
              }

              // The command mode tells the property controller to fetch status instead of setting
              // values.
              beaconBeaconProps.CommandMode = CommandMode.Get;
              resetProperties.Add(beaconBeaconProps);
            }
          }
          else
          {
            incompatibleBeaconNames.Add(name);
          }
        }

        // All requests go out in one call, and the call is still made when every selected beacon
        // was incompatible and the list is empty.
        m_DeviceProvider.GetPropertyController().UpdateDeviceProperties(resetProperties);

        if (incompatibleBeaconNames.Count > 0)
        {
          // Names are joined with a comma and a space, so A and B give A, B. The message and log
          // entry appear only when at least one beacon was skipped.
          string messageBoxResults = string.Empty;

          foreach (string beaconName in incompatibleBeaconNames)
          {
            if (String.IsNullOrEmpty(messageBoxResults))
            {
              messageBoxResults += beaconName;
            }
            else
            {
              messageBoxResults += ", " + beaconName;
            }
          }
          WpfTableHelper.ShowMessage("Cannot get status from beacon(s) " + messageBoxResults + " as these beacons do not support telemetry.", this);

          m_UserTransactionLog.LogUserTransaction("Beacon Table : Get status not done because some selected beacons (" + messageBoxResults + ") do not have telemetry capability ()");
        }

        // Rows are deselected and the press is logged only after the request is sent; an earlier
        // exception skips both.
        DeselectAllRows();
        m_UserTransactionLog.LogUserTransaction("Beacon Table Get All Button pressed");
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }
    }

    /// <summary>
    /// Pushes the selected beacons' table values, then runs the Undo handler with null arguments to
    /// drop any edits still pending. The lock and telemetry checks run before the try block, so a
    /// refusal logs no button press.
    /// </summary>
    private void m_SetStatusButton_Click(object sender, EventArgs e)
    {
      if (UILockState.IsUILocked())
      {
        UILockedWarningMessage(UILockState.GetLockMessage());
        return;
      }

      if (AllSelectedBeaconsDontHaveTelemetry() || AllSelectedRowsAre_WSM_WSM6_HPR_Nano_AODC_SST_OBC_LRT())
      {
        ShowIncompatibleTelemetryMessage_NoOperationDone();

        return;
      }

      try
      {               
        m_UserTransactionLog.LogUserTransaction("Beacon Table Set All Button pressed");
        ForceChangeFocus();

        // Deployment changes are applied before cell values, in the same order as Apply.
        ApplyTrackingDeploymentChanges();
        ApplyAllCellValuesForSelectedBeacons();
        DeselectAllRows();

        // Undo any changes made.
        m_UndoChangesButton_Click(null, null);
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }
    }

    /// <summary>
    /// Builds one properties object per selected beacon from its reset properties plus every cell
    /// of its selected rows, marks it SetAndGetStatus, and sends the whole batch in one call.
    /// Beacons that cannot be resolved are skipped.
    /// </summary>
    private void ApplyAllCellValuesForSelectedBeacons()
    {
      try
      {

        if (AllSelectedBeaconsDontHaveTelemetry() || AllSelectedRowsAre_WSM_WSM6_HPR_Nano_AODC_SST_OBC_LRT())
        {
          ShowIncompatibleTelemetryMessage_NoOperationDone();

          return;
        }

        // When every selected row has skip telemetry set, the user is told, but the operation
        // still goes ahead.
        if (AllSelectedRowsHaveSkipTelemetrySet())
        {
          ShowSkipTelemetrySelectedForAllBeaconsMessage_OperationDoneAnyway();
        }

        // Each inner list holds one beacon's selected rows across the tabs. Its first row supplies
        // both the beacon id and the skip-telemetry choice, so each list must be non-empty and its
        // rows must share one beacon.
        List<List<DataRowState>> allSelectedRows = GetSelectedRowsInAllTabs();

        List<BeaconProperties> allBeaconProperties = new List<BeaconProperties>();

        foreach (List<DataRowState> rows in allSelectedRows)
        {
          BeaconDeviceUID id = new BeaconDeviceUID(rows[0].ID);
          bool skipTelemetrySet = RowHasSkipTelemetryChecked(rows[0]);

          IReferenceFrame referenceFrame = m_ReferenceFrameManager.GetReferenceFrame(id);
          var beacon = m_DeviceProvider.GetDevice(id);
          IBeacon iBeacon = beacon as IBeacon;

          if (beacon != null && iBeacon != null && referenceFrame != null)
          {
            string name = referenceFrame.GetName();

            // A busy beacon is skipped only when one of its device cells actually changed. In that
            // case its unsent modified cells are undone, and the remaining beacons are still
            // processed.
            if (AtLeastOneDeviceCellChangedInRow(rows) && beacon.InBlockingTransaction())
            {
              WpfTableHelper.ShowMessage(name + " is busy.\r\n\r\nCannot set this beacon until the current operation has finished.", this);
              m_UserTransactionLog.LogUserTransaction("Beacon Table : Cannot process command on " + name + " until current blocking operation has finished");

              foreach (DataRowState rowState in rows)
              {
                foreach (DataCellState cellState in rowState.DataCells)
                {
                  if (cellState.CurrentState == ModificationState.MODIFIED_CHANGE_NOT_SENT)
                  {
                    cellState.UndoChanges();
                  }
                }
              }

              continue;
            }

            // The properties returned by Reset are the base that the cells are applied onto. A
            // result that is not BeaconProperties skips this beacon.
            BeaconProperties beaconPropsCopy = beacon.Reset() as BeaconProperties;

            if (beaconPropsCopy != null)
            {

              // ForceSettings ends up equal to the first row's skip-telemetry flag.
              beaconPropsCopy.ForceSettings = false;

              if (!beaconPropsCopy.ForceSettings && beaconPropsCopy != null)
              {
                beaconPropsCopy.ForceSettings = skipTelemetrySet;
              }

              // Every cell of every selected row for this beacon is applied, in row order, onto
              // the same properties object.
              foreach (DataRowState rowState in rows)
              {
                foreach (DataCellState cellState in rowState.DataCells)
                {
                  ApplyChangesToCell(referenceFrame, iBeacon, beaconPropsCopy, cellState);
                }
              }

              beaconPropsCopy.CommandMode = CommandMode.Set | CommandMode.Get;
              allBeaconProperties.Add(beaconPropsCopy);
            }
          }
        }

        // The batch is sent after the loop, so a busy or unresolved beacon does not hold back the
        // others. An exception anywhere above means nothing is sent.
        m_DeviceProvider.GetPropertyController().UpdateDeviceProperties(allBeaconProperties);


      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }
    }

    #endregion
  }
}
