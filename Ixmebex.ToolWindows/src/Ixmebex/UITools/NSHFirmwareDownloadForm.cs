/*
 * The firmware window for the navigation sensor hubs the main window found: one row a hub with
 * its name, management address and the firmware version it reports. Opening the window asks each
 * hub for its version again and the rows follow the hubs' property updates. The suite has no
 * loader that reaches a hub's own firmware (the transceiver bootloader works only over a
 * transceiver's line), so the window shows the versions, says under them that it downloads
 * nothing, and starts no download.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Ixmebex.Communication;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.UIControls;

namespace Ixmebex.UITools
{
    public class NSHFirmwareDownloadForm : PrintableForm
    {
        private readonly List<INavigationController> m_NSHs;
        private readonly ListView m_NSHList = new ListView();
        private readonly Label m_NoLoader = new Label();

        public NSHFirmwareDownloadForm(List<INavigationController> nshList)
        {
            m_NSHs = nshList;
            Text = "NSH Firmware";
            ClientSize = new Size(440, 200);
            FormBorderStyle = FormBorderStyle.FixedDialog;

            m_NSHList.SetBounds(12, 12, 416, 140);
            m_NSHList.View = View.Details;
            m_NSHList.FullRowSelect = true;
            m_NSHList.Columns.Add("NSH", 140);
            m_NSHList.Columns.Add("Address", 130);
            m_NSHList.Columns.Add("Firmware", 140);
            Controls.Add(m_NSHList);
            m_NoLoader.SetBounds(12, 158, 416, 36);
            m_NoLoader.Text = "This program holds no firmware loader for the hub: the list shows the firmware each hub reports, and nothing is downloaded.";
            Controls.Add(m_NoLoader);
            FillList();
        }

        public void Subscribe(IReferenceFrameManager RFM, IDeviceProvider DP, Ixmebex.UI.IUserTransactionLog log)
        {
            foreach (INavigationController nsh in m_NSHs)
            {
                nsh.SubscribeTo_NavControllerPropertyChanged(NSHPropertyChanged);
                nsh.RequestVersionInfo();
            }
        }

        public override void UnSubscribe()
        {
            foreach (INavigationController nsh in m_NSHs)
            {
                nsh.UnSubscribeTo_NavControllerPropertyChanged(NSHPropertyChanged);
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            UnSubscribe();
            base.OnFormClosed(e);
        }

        private void FillList()
        {
            m_NSHList.Items.Clear();
            foreach (INavigationController nsh in m_NSHs)
            {
                m_NSHList.Items.Add(new ListViewItem(new[] { nsh.Name, nsh.GetIPAddress(), nsh.GetFirmware() }));
            }
        }

        private void NSHPropertyChanged(object sender, IList<EventArgs> eaList)
        {
            if (FormHelper.InvokeRequired(this))
            {
                FormHelper.BeginInvoke(this, new BaseSuperDelegate(NSHPropertyChanged), sender, eaList);
                return;
            }
            FillList();
        }
    }
}
