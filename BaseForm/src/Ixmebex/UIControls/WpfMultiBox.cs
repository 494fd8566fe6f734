/*
 * A unit-aware choice box that offers its choices either as a drop-down list or as a cascading
 * menu (ComboMode). The choices are asked for each time the box is opened: the list from
 * GeneralComboBoxEnumeratorEvent, the menu from GeneralMenuEnumeratorEvent, whose returned item's
 * entries become the cascade. CurrentData is the chosen object; setting it from code makes it the
 * baseline, while a choice by the user marks the box user-modified if it differs from that
 * baseline and is reported through UnitAwareControlChangeEvent.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Ixmebex.WpfControls;

namespace Ixmebex.UIControls
{
    public class WpfMultiBox : WpfUnitAwareControl
    {
        public delegate List<object> GeneralComboBoxEnumeratorDelegate();

        public delegate MenuItem GeneralMenuEnumeratorDelegate();

        private readonly WpfSkinnedCombo m_Combo = new WpfSkinnedCombo();
        private readonly WpfSkinnedMenu m_Menu = new WpfSkinnedMenu();
        private readonly MenuItem m_MenuRoot = new MenuItem();
        private ComboMode m_eComboMode = ComboMode.Combo;
        private object m_CurrentData;
        private object m_BaselineData;
        private bool m_bSettingFromCode;

        public event GeneralComboBoxEnumeratorDelegate GeneralComboBoxEnumeratorEvent;

        public event GeneralMenuEnumeratorDelegate GeneralMenuEnumeratorEvent;

        public WpfMultiBox()
        {
            m_Combo.DropDownOpened += Combo_DropDownOpened;
            m_Combo.SelectionChanged += Combo_SelectionChanged;

            m_MenuRoot.Header = string.Empty;
            m_Menu.RootItem = m_MenuRoot;
            m_Menu.PreviewMouseLeftButtonDown += Menu_PreviewMouseLeftButtonDown;
            m_Menu.MenuItemSelectedEvent += Menu_MenuItemSelectedEvent;

            Content = m_Combo;
            UpdateAppearance();
        }

        public ComboMode ComboMode
        {
            get { return m_eComboMode; }
            set
            {
                m_eComboMode = value;
                Content = m_eComboMode == ComboMode.Menu ? (object)m_Menu : m_Combo;
                ShowCurrentData();
            }
        }

        public object CurrentData
        {
            get { return m_CurrentData; }
            set
            {
                m_CurrentData = value;
                m_BaselineData = value;
                ShowCurrentData();
                SetUserModifiedFlag(false);
            }
        }

        public override bool IsReadOnly
        {
            get { return base.IsReadOnly; }
            set
            {
                m_Combo.IsEnabled = !value;
                m_Menu.IsEnabled = !value;
                base.IsReadOnly = value;
            }
        }

        public override bool Validate()
        {
            return true;
        }

        public override void UndoModification()
        {
            CurrentData = m_BaselineData;
            FireUnitAwareControlChangeEvent(WpfControls.ChangeType.UserControlChange, m_CurrentData);
        }

        protected override void AcceptCurrentValue()
        {
            m_BaselineData = m_CurrentData;
        }

        protected override void UpdateAppearance()
        {
            Brush background = ShowAsUserModified ? UACTextBox.HighlightBackBrush : new SolidColorBrush(BackColor);
            Brush foreground = ShowAsUserModified ? UACTextBox.HighlightForeBrush : new SolidColorBrush(ForeColor);
            m_Combo.Background = background;
            m_Combo.Foreground = foreground;
            m_MenuRoot.Background = background;
            m_MenuRoot.Foreground = foreground;
        }

        private void ShowCurrentData()
        {
            m_MenuRoot.Header = m_CurrentData ?? string.Empty;

            m_bSettingFromCode = true;
            int nIndex = -1;
            if (m_CurrentData != null)
            {
                nIndex = FindItem(m_CurrentData);
                if (nIndex < 0)
                {
                    m_Combo.Items.Clear();
                    nIndex = m_Combo.Items.Add(m_CurrentData);
                }
            }
            m_Combo.SelectedIndex = nIndex;
            m_bSettingFromCode = false;
        }

        private int FindItem(object data)
        {
            for (int i = 0; i < m_Combo.Items.Count; i++)
            {
                object item = m_Combo.Items[i];
                if (Equals(item, data) || (item != null && item.ToString() == data.ToString()))
                {
                    return i;
                }
            }
            return -1;
        }

        private void ChooseData(object data)
        {
            m_CurrentData = data;
            m_MenuRoot.Header = data ?? string.Empty;
            SetUserModifiedFlag(!Equals(data, m_BaselineData));
            FireUnitAwareControlChangeEvent(WpfControls.ChangeType.UserControlChange, data);
        }

        private void Combo_DropDownOpened(object sender, EventArgs e)
        {
            GeneralComboBoxEnumeratorDelegate handler = GeneralComboBoxEnumeratorEvent;
            if (handler == null)
            {
                return;
            }

            m_bSettingFromCode = true;
            m_Combo.Items.Clear();
            foreach (object item in handler() ?? new List<object>())
            {
                m_Combo.Items.Add(item);
            }
            m_Combo.SelectedIndex = m_CurrentData != null ? FindItem(m_CurrentData) : -1;
            m_bSettingFromCode = false;
        }

        private void Combo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!m_bSettingFromCode && m_Combo.SelectedItem != null)
            {
                ChooseData(m_Combo.SelectedItem);
            }
        }

        private void Menu_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            GeneralMenuEnumeratorDelegate handler = GeneralMenuEnumeratorEvent;
            if (handler == null || m_MenuRoot.IsSubmenuOpen)
            {
                return;
            }

            m_MenuRoot.Items.Clear();
            MenuItem generatedRoot = handler();
            if (generatedRoot != null)
            {
                List<object> entries = new List<object>();
                foreach (object entry in generatedRoot.Items)
                {
                    entries.Add(entry);
                }
                generatedRoot.Items.Clear();
                foreach (object entry in entries)
                {
                    m_MenuRoot.Items.Add(entry);
                }
            }
        }

        private void Menu_MenuItemSelectedEvent(object sender, object header)
        {
            ChooseData(header);
        }
    }
}
