/*
 * Masks a control against operator input: while Enable is true every child control of the masked
 * control is disabled; turning Enable off gives each child back the enabled state it had when the
 * mask went on. The property pages and their container each carry one.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class Masker
    {
        private readonly Control m_Control;
        private readonly Dictionary<Control, bool> m_SavedStates = new Dictionary<Control, bool>();
        private bool m_bEnable;

        public Masker(Control control)
        {
            m_Control = control;
        }

        public bool Enable
        {
            get { return m_bEnable; }
            set
            {
                if (value == m_bEnable)
                {
                    return;
                }
                m_bEnable = value;
                if (m_bEnable)
                {
                    foreach (Control child in m_Control.Controls)
                    {
                        m_SavedStates[child] = child.Enabled;
                        child.Enabled = false;
                    }
                }
                else
                {
                    foreach (KeyValuePair<Control, bool> saved in m_SavedStates)
                    {
                        saved.Key.Enabled = saved.Value;
                    }
                    m_SavedStates.Clear();
                }
            }
        }
    }
}
