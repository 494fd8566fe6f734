/*
 * A unit-aware drop-down list filled by code. The item selected by code is the baseline; a
 * selection by the user marks the list user-modified while it differs from that item, draws it in
 * the highlight colours, and raises UACChangeEvent. FindString finds an item by the start of its
 * text.
 */
using System;
using System.Windows.Controls;
using Ixmebex.WpfControls;

namespace Ixmebex.UIControls
{
    public delegate void UACChangeDelegate(object sender, UACChangeEventArgs args);

    public class UACChangeEventArgs : EventArgs
    {
    }

    public class UACCombo : UserControl
    {
        private readonly WpfSkinnedCombo m_Combo = new WpfSkinnedCombo();
        private object m_BaselineItem;
        private bool m_bUserModified;
        private bool m_bSelectingFromCode;

        public event UACChangeDelegate UACChangeEvent;

        public UACCombo()
        {
            m_Combo.SelectionChanged += Combo_SelectionChanged;
            Content = m_Combo;
        }

        public int SelectedIndex
        {
            get { return m_Combo.SelectedIndex; }
            set { SelectFromCode(() => m_Combo.SelectedIndex = value); }
        }

        public object SelectedItem
        {
            get { return m_Combo.SelectedItem; }
            set { SelectFromCode(() => m_Combo.SelectedItem = value); }
        }

        public bool UserModified
        {
            get { return m_bUserModified; }
        }

        public void Add(object item)
        {
            m_Combo.Items.Add(item);
        }

        public void Clear()
        {
            SelectFromCode(() => m_Combo.Items.Clear());
        }

        /// <summary>
        /// The index of the first item whose text starts with sText, ignoring case, or -1.
        /// </summary>
        public int FindString(string sText)
        {
            for (int i = 0; i < m_Combo.Items.Count; i++)
            {
                object item = m_Combo.Items[i];
                if (item != null && sText != null && item.ToString().StartsWith(sText, StringComparison.CurrentCultureIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        private void SelectFromCode(Action select)
        {
            m_bSelectingFromCode = true;
            select();
            m_bSelectingFromCode = false;
            m_BaselineItem = m_Combo.SelectedItem;
            SetUserModified(false);
        }

        private void SetUserModified(bool bUserModified)
        {
            m_bUserModified = bUserModified;
            if (bUserModified)
            {
                m_Combo.Background = UACTextBox.HighlightBackBrush;
                m_Combo.Foreground = UACTextBox.HighlightForeBrush;
            }
            else
            {
                m_Combo.ClearValue(BackgroundProperty);
                m_Combo.Foreground = System.Windows.Media.Brushes.SteelBlue;
            }
        }

        private void Combo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_bSelectingFromCode)
            {
                return;
            }
            SetUserModified(!Equals(m_Combo.SelectedItem, m_BaselineItem));
            UACChangeDelegate handler = UACChangeEvent;
            if (handler != null)
            {
                handler(this, new UACChangeEventArgs());
            }
        }
    }
}
