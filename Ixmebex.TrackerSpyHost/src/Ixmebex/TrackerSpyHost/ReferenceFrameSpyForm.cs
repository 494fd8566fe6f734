/*
 * Tracker diagnostics window listing every reference frame the reference frame manager holds, in
 * name order: its name, its class, its UID and the name of its parent frame. The list is read
 * again once a second while the window is open, so frames added, renamed or re-parented show up.
 * With no manager the list stays empty.
 */
using System;
using System.Windows.Forms;
using Ixmebex.Colours;
using Ixmebex.NReferenceFrame;
using Ixmebex.UIControls;
using Ixmebex.UID;

namespace Ixmebex.TrackerSpyHost
{
    public class ReferenceFrameSpyForm : BaseForm
    {
        private readonly IReferenceFrameManager m_ReferenceFrameManager;
        private readonly ListView m_FrameList = new ListView();
        private readonly Timer m_RefreshTimer = new Timer();

        public ReferenceFrameSpyForm(IReferenceFrameManager iRFM)
        {
            m_ReferenceFrameManager = iRFM;

            Text = "Reference Frames";
            ClientSize = new System.Drawing.Size(640, 400);
            m_FrameList.Dock = DockStyle.Fill;
            m_FrameList.View = View.Details;
            m_FrameList.FullRowSelect = true;
            m_FrameList.Columns.Add("Name", 160);
            m_FrameList.Columns.Add("Type", 160);
            m_FrameList.Columns.Add("UID", 180);
            m_FrameList.Columns.Add("Parent", 120);
            Controls.Add(m_FrameList);
            ApplicationColours.SetContainerControlColours(this);

            m_RefreshTimer.Interval = 1000;
            m_RefreshTimer.Tick += (s, e) => RefreshFrames();
            Load += (s, e) =>
            {
                RefreshFrames();
                m_RefreshTimer.Start();
            };
            FormClosed += (s, e) => m_RefreshTimer.Dispose();
        }

        private void RefreshFrames()
        {
            m_FrameList.BeginUpdate();
            m_FrameList.Items.Clear();
            if (m_ReferenceFrameManager != null)
            {
                foreach (IReferenceFrame frame in m_ReferenceFrameManager.GetNameOrderedReferenceFrames())
                {
                    ReferenceFrameUID parentUID = frame.GetParentUID();
                    IReferenceFrame parent = parentUID != null ? m_ReferenceFrameManager.GetReferenceFrame(parentUID) : null;
                    m_FrameList.Items.Add(new ListViewItem(new[]
                    {
                        frame.GetName(),
                        frame.GetType().Name,
                        frame.GetUID() != null ? frame.GetUID().ValueAsBase64String() : string.Empty,
                        parent != null ? parent.GetName() : string.Empty
                    }));
                }
            }
            m_FrameList.EndUpdate();
        }
    }
}
