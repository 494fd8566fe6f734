/*
 * A skinned drop-down list that asks for its items only when they are needed: each time the list
 * is opened, when FireGeneralComboBoxEnumeratorEvent asks it to refresh, and when code selects an
 * item the list does not hold yet. The items come from ContentEnumerationEvent, and the selection
 * is kept across a refresh by matching the same object or the same text. SelectionChangeEvent
 * reports only the choices the user makes; selecting from code does not raise it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Ixmebex.UIControls
{
    public delegate List<object> ContentEnumerationDelegate(object sender);

    public delegate void SelectionChangeDelegate(object sender, object newValue);

    public class WpfPopulateOnDemandComboBox : UserControl
    {
        private readonly WpfSkinnedCombo m_Combo = new WpfSkinnedCombo();
        private bool m_bSelectingFromCode;

        public event ContentEnumerationDelegate ContentEnumerationEvent;

        public event SelectionChangeDelegate SelectionChangeEvent;

        public WpfPopulateOnDemandComboBox()
        {
            m_Combo.DropDownOpened += Combo_DropDownOpened;
            m_Combo.SelectionChanged += Combo_SelectionChanged;
            Content = m_Combo;
        }

        /// <summary>
        /// Selecting an object the list does not hold fetches the items first; an object that is
        /// still not among them is added so that it can be shown. Null clears the selection.
        /// </summary>
        public object SelectedItem
        {
            get { return m_Combo.SelectedItem; }
            set
            {
                m_bSelectingFromCode = true;
                try
                {
                    if (value == null)
                    {
                        m_Combo.SelectedIndex = -1;
                        return;
                    }
                    int nIndex = FindItem(value);
                    if (nIndex < 0)
                    {
                        Populate();
                        nIndex = FindItem(value);
                    }
                    if (nIndex < 0)
                    {
                        nIndex = m_Combo.Items.Add(value);
                    }
                    m_Combo.SelectedIndex = nIndex;
                }
                finally
                {
                    m_bSelectingFromCode = false;
                }
            }
        }

        public void Clear()
        {
            m_bSelectingFromCode = true;
            m_Combo.Items.Clear();
            m_bSelectingFromCode = false;
        }

        /// <summary>
        /// Fetches the items again, keeping the current selection where the new items hold it.
        /// </summary>
        public void FireGeneralComboBoxEnumeratorEvent()
        {
            m_bSelectingFromCode = true;
            try
            {
                Populate();
            }
            finally
            {
                m_bSelectingFromCode = false;
            }
        }

        private void Populate()
        {
            ContentEnumerationDelegate handler = ContentEnumerationEvent;
            if (handler == null)
            {
                return;
            }

            object selected = m_Combo.SelectedItem;
            List<object> items = handler(this) ?? new List<object>();
            m_Combo.Items.Clear();
            foreach (object item in items)
            {
                m_Combo.Items.Add(item);
            }
            m_Combo.SelectedIndex = selected != null ? FindItem(selected) : -1;
        }

        private int FindItem(object value)
        {
            for (int i = 0; i < m_Combo.Items.Count; i++)
            {
                object item = m_Combo.Items[i];
                if (Equals(item, value) || (item != null && item.ToString() == value.ToString()))
                {
                    return i;
                }
            }
            return -1;
        }

        private void Combo_DropDownOpened(object sender, EventArgs e)
        {
            FireGeneralComboBoxEnumeratorEvent();
        }

        private void Combo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_bSelectingFromCode)
            {
                return;
            }
            SelectionChangeDelegate handler = SelectionChangeEvent;
            if (handler != null)
            {
                handler(this, m_Combo.SelectedItem);
            }
        }
    }
}
