/*
 * Tracker diagnostics window showing the Kalman filter's matrices as the filter renders them each
 * cycle: the covariance P, the state x, the observation matrix H, the observations z, their
 * covariance R and the filter's extra text. It subscribes to the filter manager's matrix changes
 * while open (only the primary filter offers them) and shows the latest set on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ixmebex.Colours;
using Ixmebex.FilterMgr;
using Ixmebex.Filters;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.UIControls;

namespace Ixmebex.TrackerSpyHost
{
    public class FilterMatricesSpyForm : BaseForm
    {
        private static readonly string[] s_MatrixNames = { "P", "x", "H", "z", "R", "Extra" };

        private readonly FilterManager m_FilterManager;
        private readonly TextBox[] m_MatrixBoxes = new TextBox[s_MatrixNames.Length];
        private readonly BaseSuperDelegate m_MatrixHandler;

        public FilterMatricesSpyForm(IFilterManager iFM)
        {
            // Matrix changes are offered by the filter manager itself, not by its interface.
            m_FilterManager = iFM as FilterManager;
            m_MatrixHandler = new BaseSuperDelegate(NotifyFilterMatrixChanged);

            Text = "Filter Matrices";
            ClientSize = new System.Drawing.Size(800, 600);
            TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = s_MatrixNames.Length };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 50));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            for (int i = 0; i < s_MatrixNames.Length; i++)
            {
                layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100f / s_MatrixNames.Length));
                m_MatrixBoxes[i] = new TextBox { Multiline = true, ReadOnly = true, WordWrap = false, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 8F) };
                layout.Controls.Add(new StandardLabel { Text = s_MatrixNames[i], Dock = DockStyle.Fill }, 0, i);
                layout.Controls.Add(m_MatrixBoxes[i], 1, i);
            }
            Controls.Add(layout);
            ApplicationColours.SetContainerControlColours(this);

            Load += (s, e) =>
            {
                if (m_FilterManager != null)
                {
                    m_FilterManager.SubscribeTo_FilterMatrixChanges(m_MatrixHandler);
                }
            };
            FormClosed += (s, e) =>
            {
                if (m_FilterManager != null)
                {
                    m_FilterManager.UnSubscribeTo_FilterMatrixChanges(m_MatrixHandler);
                }
            };
        }

        private void NotifyFilterMatrixChanged(object sender, IList<EventArgs> eaList)
        {
            if (Ixmebex.Helpers.FormHelper.InvokeRequired(this))
            {
                Ixmebex.Helpers.FormHelper.BeginInvoke(this, m_MatrixHandler, sender, eaList);
                return;
            }
            foreach (EventArgs ea in eaList)
            {
                FilterMatrixChangeEventArgs matrices = ea as FilterMatrixChangeEventArgs;
                if (matrices != null)
                {
                    string[] texts = { matrices.m_sP, matrices.m_sx, matrices.m_sH, matrices.m_sz, matrices.m_sR, matrices.m_sExtraBox };
                    for (int i = 0; i < texts.Length; i++)
                    {
                        m_MatrixBoxes[i].Text = texts[i] ?? string.Empty;
                    }
                }
            }
        }
    }
}
