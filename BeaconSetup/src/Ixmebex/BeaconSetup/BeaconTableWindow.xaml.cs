/*
 * Hosts a single BeaconControlPanel and forwards everything to it. Subscribe hands over the
 * services, UnSubscribe and InvokeBeaconWizard pass straight through, and layout persistence nests
 * the panel's state in a ControlPanel child of the window's own XML element. SaveXML and LoadXML
 * let the base window handle its own part first, then the panel's.
 */
using System;
using System.Windows;
using System.Xml;

using Ixmebex.Geodesy;
using System.Windows.Controls;

namespace Ixmebex.BeaconSetup
{
    /// <summary>
    /// Interaction logic for BeaconTableWindow.xaml
    /// </summary>
    public partial class BeaconTableWindow : Ixmebex.UIControls.BaseWindow
    {
        #region Interface
        public BeaconTableWindow()
        {
            InitializeComponent();            
            m_eAutoCloseCondition = AutoCloseWindowCondition.Never;

            base.ProductType = ProductSettings.GetProductName();
        }

        /// <summary>
        /// Must be called before the panel is used. The window itself keeps no reference to any of
        /// these services.
        /// </summary>
        public void Subscribe(
            Ixmebex.UI.IMainUIHost iMainUIHost,
            Ixmebex.Geodesy.IGeodesyManager iGM,
            Ixmebex.NReferenceFrame.IReferenceFrameManager iRFM,
            Ixmebex.TrackerObservations.IObservationManager iOM,
            Ixmebex.DeviceManager.Interface.IDeviceProvider iDP,
            Ixmebex.FilterMgr.IFilterManager iFilterManager,
            Ixmebex.Scheduler.IScheduler iScheduler,
            Ixmebex.UI.IUserTransactionLog iUserTransactionLog,
            Ixmebex.Time.ITimeProvider iTimeProvider)
        {
            m_BeaconControlPanel.Subscribe(iMainUIHost, iGM, iRFM, iOM, iDP, iFilterManager, iScheduler, iUserTransactionLog, iTimeProvider);
        }

        public override void UnSubscribe()
        {
            m_BeaconControlPanel.UnSubscribe();
        }

        public void InvokeBeaconWizard(Ixmebex.UID.ReferenceFrameUID suggestedParentUID)
        {
            m_BeaconControlPanel.InvokeBeaconWizard(suggestedParentUID);
        }

        #endregion

        #region Restore / Save State
        public override void SaveXML(ref XmlDocument doc, ref XmlElement formElement, bool bRestoreOnStartup)
        {
            // With no element to write into, the method returns before even the base state is
            // saved.
            if (formElement == null)
            {
                return;
            }

            base.SaveXML(ref doc, ref formElement, bRestoreOnStartup);

            try
            {
                //ControlPanel
                XmlElement controlPanel = doc.CreateElement("ControlPanel");
                // The child is attached before the panel writes into it, so its contents land
                // under formElement. LoadXML looks it up by the same "ControlPanel" name.
                formElement.AppendChild(controlPanel);
                m_BeaconControlPanel.SaveXML(ref doc, ref controlPanel);
            }
            catch (Exception e)
            {
                // A failure while saving the panel is logged and swallowed, and the base window's
                // saved state is kept.
                Helpers.WindowsEvent.Log(e);
            }
        }

        public override void LoadXML(System.Xml.XmlElement formElement)
        {
            if (null == formElement)
                return;

            base.LoadXML(formElement);

            try
            {
                // SelectSingleNode with a bare name finds only a direct child. If there is none,
                // the result is null and the panel receives null.
                XmlElement controlPanel = formElement.SelectSingleNode("ControlPanel") as XmlElement;
                m_BeaconControlPanel.LoadXML(controlPanel);

            }
            catch (Exception e)
            {
                Helpers.WindowsEvent.Log(e);
            }
        }
        #endregion


    }
}
