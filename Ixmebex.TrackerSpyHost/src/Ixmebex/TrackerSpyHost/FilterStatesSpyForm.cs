/*
 * Tracker diagnostics window showing the states each tracking filter estimates: one branch per
 * filter state group, one line per state (frame, state type, time dependency, secondary and
 * reference frames, then its tracking status and whether it is fixed). It subscribes to the
 * filter manager's state changes and asks for the current states when it opens; each change
 * replaces the tree on the UI thread. Closing the window unsubscribes.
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
    public class FilterStatesSpyForm : BaseForm
    {
        private readonly FilterManager m_FilterManager;
        private readonly TreeView m_StateTree = new TreeView();
        private readonly BaseSuperDelegate m_StateHandler;

        public FilterStatesSpyForm(IFilterManager iFM)
        {
            // State changes are offered by the filter manager itself, not by its interface.
            m_FilterManager = iFM as FilterManager;
            m_StateHandler = new BaseSuperDelegate(NotifyFilterStateChanged);

            Text = "Filter States";
            ClientSize = new System.Drawing.Size(640, 480);
            m_StateTree.Dock = DockStyle.Fill;
            Controls.Add(m_StateTree);
            ApplicationColours.SetContainerControlColours(this);

            Load += (s, e) =>
            {
                if (m_FilterManager != null)
                {
                    m_FilterManager.SubscribeTo_FilterStateChanges(m_StateHandler);
                    m_FilterManager.FireFilterState();
                }
            };
            FormClosed += (s, e) =>
            {
                if (m_FilterManager != null)
                {
                    m_FilterManager.UnSubscribeTo_FilterStateChanges(m_StateHandler);
                }
            };
        }

        private void NotifyFilterStateChanged(object sender, IList<EventArgs> eaList)
        {
            if (Ixmebex.Helpers.FormHelper.InvokeRequired(this))
            {
                Ixmebex.Helpers.FormHelper.BeginInvoke(this, m_StateHandler, sender, eaList);
                return;
            }
            foreach (EventArgs ea in eaList)
            {
                FilterStateChangeEventArgs stateArgs = ea as FilterStateChangeEventArgs;
                if (stateArgs != null && stateArgs.FilterStates != null)
                {
                    ShowStates(stateArgs.FilterStates);
                }
            }
        }

        private void ShowStates(List<FilterState> filterStates)
        {
            m_StateTree.BeginUpdate();
            m_StateTree.Nodes.Clear();
            foreach (FilterState filterState in filterStates)
            {
                TreeNode filterNode = m_StateTree.Nodes.Add(filterState.Name);
                if (filterState.StateInfos != null)
                {
                    foreach (StateInfo state in filterState.StateInfos)
                    {
                        filterNode.Nodes.Add(state + "  status " + state.Status + (state.Fixed ? "  fixed" : string.Empty));
                    }
                }
                filterNode.Expand();
            }
            m_StateTree.EndUpdate();
        }
    }
}
