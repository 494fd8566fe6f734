/*
 * Keeps three transceiver power records current from navigation controller property-change events
 * and builds a dynamic status object on demand. Subscribe must run first. It stores the device
 * provider and reference frame manager, attaches to the controller's property events, and attaches
 * to frame add and delete events. Through those frame events the controller reference is picked up
 * again when a controller frame appears and dropped when one is deleted. GetNSHStatus refreshes
 * all three records straight from the controller, then reads the firmware string and main rail
 * flags, adding transceiver 4 and 5 nodes and all voltage and current readings only when the
 * firmware major version is 2 or more.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.UID;

namespace SystemStatus
{
    public class NshStatus
    {
        private IDeviceProvider m_iDeviceManagerCore;
        private IReferenceFrameManager m_iReferenceFrameManager;
        private INavigationController m_iNavController;

        /// <summary>
        /// The records are readonly and are only updated, never replaced, so after the controller
        /// is lost they keep their last values until the next update.
        /// </summary>
        private readonly TcvrPower m_tcvr3Power = new TcvrPower();
        private readonly TcvrPower m_tcvr4Power = new TcvrPower();
        private readonly TcvrPower m_tcvr5Power = new TcvrPower();

        public NshStatus()
        {
        }

        public void Subscribe(IDeviceProvider iDeviceProvider, IReferenceFrameManager iReferenceFrameManager)
        {
            m_iDeviceManagerCore = iDeviceProvider;
            m_iReferenceFrameManager = iReferenceFrameManager;
            // When no controller exists yet, m_iNavController stays null and
            // ReferenceFrameAddedHandler fills it in once a controller frame is added.
            m_iNavController = iDeviceProvider?.GetNavigationController();
            m_iNavController?.SubscribeTo_NavControllerPropertyChanged(this.NSHPropertyChanged);
            m_iReferenceFrameManager.SubscribeTo_ReferenceFrameAdded(this.ReferenceFrameAddedHandler, 0);
            m_iReferenceFrameManager.SubscribeTo_ReferenceFrameDeleted(this.ReferenceFrameDeletedHandler, 0);
        }

        /// <summary>
        /// Only the controller property subscription is removed; the frame add and delete handlers
        /// stay attached, so a later controller frame can subscribe again.
        /// </summary>
        public void UnSubscribe()
        {
            m_iNavController?.UnSubscribeTo_NavControllerPropertyChanged(this.NSHPropertyChanged);
        }

        public void ReferenceFrameAddedHandler(Object sender, IList<EventArgs> eaList)
        {
            foreach (var obj in eaList)
            {
                try
                {
                    var eventArgs = obj as ReferenceFrameAddedEventArgs;
                    // Checking for null prevents a second subscription when a controller frame is
                    // announced while one is already held. An item that is not
                    // ReferenceFrameAddedEventArgs makes eventArgs null, so reading UID throws;
                    // the catch logs it and the loop moves to the next item.
                    if (eventArgs.UID is NavControllerDeviceUID && this.m_iNavController == null)
                    {
                        this.m_iNavController = m_iDeviceManagerCore?.GetNavigationController();
                        m_iNavController?.SubscribeTo_NavControllerPropertyChanged(this.NSHPropertyChanged);
                    }
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }

        public void ReferenceFrameDeletedHandler(Object sender, IList<EventArgs> eaList)
        {
            foreach (var o in eaList)
            {
                // A delete-all event drops the controller whatever frames it covered; continue
                // skips the per-UID check, which this type would not pass anyway.
                if (o is ReferenceFrameDeletedAllEventArgs)
                {
                    this.m_iNavController?.UnSubscribeTo_NavControllerPropertyChanged(this.NSHPropertyChanged);
                    this.m_iNavController = null;
                    continue;
                }

                var eventArgs = o as ReferenceFrameDeletedEventArgs;
                if (eventArgs != null)
                {
                    foreach (ReferenceFrameUID uid in eventArgs.UIDs)
                    {
                        // Any controller UID in the list drops the held controller; the UID is not
                        // compared with the controller actually held.
                        if (uid is NavControllerDeviceUID)
                        {
                            this.m_iNavController?.UnSubscribeTo_NavControllerPropertyChanged(this.NSHPropertyChanged);
                            this.m_iNavController = null;
                        }
                    }
                }
            }
        }

        private void NSHPropertyChanged(Object sender, IList<EventArgs> eaList)
        {
            foreach (var o in eaList)
            {
                var eventArgs = o as NavControllerPropertyUpdateEventArgs;

                if (eventArgs != null)
                {
                    // ModifiedField is a bit set, so one event can mark several transceivers and
                    // each bit is tested on its own. For example, Tcvr3PSUStatus | Tcvr5PSUStatus
                    // updates records 3 and 5 and leaves 4 unchanged.
                    if (((eventArgs.ModifiedField & NavControllerPropertyField.Tcvr3SupplyInfo) !=
                         NavControllerPropertyField.None))
                    {
                        // Status, voltage and current are read again from the controller; the
                        // event only signals which channel changed.
                        m_tcvr3Power.UpdateStatus(m_iNavController.GetTcvr3PSUStatus(), m_iNavController.GetTcvr3Voltage(), m_iNavController.GetTcvr3Current());
                    }
                    if (((eventArgs.ModifiedField & NavControllerPropertyField.Tcvr4SupplyInfo) !=
                         NavControllerPropertyField.None))
                    {
                        m_tcvr4Power.UpdateStatus(m_iNavController.GetTcvr4PSUStatus(), m_iNavController.GetTcvr4Voltage(), m_iNavController.GetTcvr4Current());
                    }
                    if (((eventArgs.ModifiedField & NavControllerPropertyField.Tcvr5SupplyInfo) !=
                         NavControllerPropertyField.None))
                    {
                        m_tcvr5Power.UpdateStatus(m_iNavController.GetTcvr5PSUStatus(), m_iNavController.GetTcvr5Voltage(), m_iNavController.GetTcvr5Current());
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes all three records at once, so a snapshot does not depend on which change
        /// events have arrived.
        /// </summary>
        private void GetLatestTcvrPowerValues()
        {
            if (this.m_iNavController != null)
            {
                m_tcvr3Power.UpdateStatus(m_iNavController.GetTcvr3PSUStatus(), m_iNavController.GetTcvr3Voltage(), m_iNavController.GetTcvr3Current());
                m_tcvr4Power.UpdateStatus(m_iNavController.GetTcvr4PSUStatus(), m_iNavController.GetTcvr4Voltage(), m_iNavController.GetTcvr4Current());
                m_tcvr5Power.UpdateStatus(m_iNavController.GetTcvr5PSUStatus(), m_iNavController.GetTcvr5Voltage(), m_iNavController.GetTcvr5Current());
            }
        }

        /// <summary>
        /// Returns the integer before the first dot, or -1 for an empty or unparsable string. For
        /// example, "2.10.3" gives 2, "12" with no dot gives 12 and "beta" gives -1.
        /// </summary>
        private static int GetMajorVersion(string sFirmwareVersion)
        {
            int majorVersion = -1;

            if (sFirmwareVersion != String.Empty && sFirmwareVersion.Length > 0)
            {
                string[] splitVersion = sFirmwareVersion.Split('.');
                if (splitVersion.Length > 0)
                {
                    int iMajorVers = 0;
                    var parseOk = int.TryParse(splitVersion[0], out iMajorVers);
                    if (parseOk)
                    {
                        majorVersion = iMajorVers;
                    }
                }
            }

            return majorVersion;
        }

        /// <summary>
        /// Returns null when no controller is held. If an exception is thrown after the object is
        /// created, the partly filled object is returned.
        /// </summary>
        public object GetNSHStatus()
        {
            dynamic nsh = null;
            try
            {
                if (m_iNavController != null)
                {
                    GetLatestTcvrPowerValues();

                    if (m_iNavController != null)
                    {
                        nsh = new ExpandoObject();
                        var fw = m_iNavController.GetFirmware();
                        nsh.FW = fw;
                        // Each rail flag is 1 only for PSU_Enable_OK; every other status maps to
                        // 0.
                        nsh._48V = m_iNavController.Get48VoltsPSUStatus() == PSUStatus.PSU_Enable_OK? 1 : 0;
                        nsh._24V = m_iNavController.Get24VoltsPSUStatus() == PSUStatus.PSU_Enable_OK ? 1 : 0;
                        nsh._5V = m_iNavController.Get5VoltsPSUStatus() == PSUStatus.PSU_Enable_OK ? 1 : 0;
                        nsh._3v3 = m_iNavController.Get3v3VoltsPSUStatus() == PSUStatus.PSU_Enable_OK ? 1 : 0;
                        nsh.TMP = m_iNavController.GetTempPSUStatus() == PSUStatus.PSU_Enable_OK ? 1 : 0;
                        nsh.TS3 = new ExpandoObject();
                        // TS3.PWR is always present. TS4 and TS5 exist only in the firmware branch
                        // below.
                        nsh.TS3.PWR = m_tcvr3Power.PsuStatus;

                        int iMajorFWVersion = GetMajorVersion(fw);
                        // Firmware "1.9" gives 1, so the snapshot holds only TS3.PWR; an
                        // unparsable string gives -1 and has the same result.
                        if (iMajorFWVersion >= 2)
                        {
                            var tcvr3Voltages = m_tcvr3Power.GetVoltageVals();
                            if (tcvr3Voltages != null)
                                nsh.TS3.V = tcvr3Voltages;

                            var tcvr3Currents = m_tcvr3Power.GetCurrentVals();
                            if (tcvr3Currents != null)
                                nsh.TS3.I = tcvr3Currents;

                            nsh.TS4 = new ExpandoObject();
                            nsh.TS4.PWR = m_tcvr4Power.PsuStatus;

                            var tcvr4Voltages = m_tcvr4Power.GetVoltageVals();
                            if (tcvr4Voltages != null)
                                nsh.TS4.V = tcvr4Voltages;

                            var tcvr4Currents = m_tcvr4Power.GetCurrentVals();
                            if (tcvr4Currents != null)
                                nsh.TS4.I = tcvr4Currents;

                            nsh.TS5 = new ExpandoObject();
                            nsh.TS5.PWR = m_tcvr5Power.PsuStatus;

                            var tcvr5Voltages = m_tcvr5Power.GetVoltageVals();
                            if (tcvr5Voltages != null)
                                nsh.TS5.V = tcvr5Voltages;

                            var tcvr5Currents = m_tcvr5Power.GetCurrentVals();
                            if (tcvr5Currents != null)
                                nsh.TS5.I = tcvr5Currents;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is logged, not rethrown; the caller receives whatever nsh held
                // when it was thrown.
                WindowsEvent.Log(e);
            }
            return nsh;
        }
    }
}
