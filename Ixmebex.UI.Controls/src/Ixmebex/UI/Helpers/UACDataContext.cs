/*
 * Holds the bindable UI state of one access-controlled control: enabled, read-only, checked,
 * border hidden, whether the user edited it, and whether such edits should be highlighted. Each
 * change is announced to bindings through PropertyChanged. Every setter stores the value and then
 * notifies, even when the value is unchanged. Setting IsChecked also clears the user-modified
 * flag, so code that pushes a checked state resets the highlight trigger, while UI edits mark
 * themselves through UserModified.
 */
using System;
using System.ComponentModel;
using Ixmebex.Helpers;

namespace Ixmebex.UI.Helpers
{
    /// <summary>
    /// Simple data context class for WPF control - based on user access control
    /// </summary>
    public sealed class UACDataContext : INotifyPropertyChanged
    {
        /// <summary>
        /// Feature to auto "highlight" a control when its value is changed (i.e. Default -> custom) and user has edited the value.
        /// </summary>
        bool m_bHighlightOnUserModified = true;


        /// <summary>
        /// Every flag starts false except HighlightOnUserModified and IsEnabled, which start true.
        /// </summary>
        bool m_bUserModified;
        bool m_bIsReadOnly;
        bool m_bIsEnabled = true;
        bool m_bIsChecked;
        bool m_bIsBorderHidden;

        public bool IsBorderHidden
        {
            get { return m_bIsBorderHidden; }
            set
            {
                m_bIsBorderHidden = value;
                OnPropertyChanged("IsBorderHidden");
            }
        }
        /// <summary>
        /// Feature to auto "highlight" a control when its value is changed (i.e. Default -> custom) and user has edited the value.
        /// Assumes data context is for a real highlightable control such as: CheckBox, Checkbutton, slider, RadioButton (group), ComboBox, List.
        /// </summary>
        public bool HighlightOnUserModified
        {
            get { return m_bHighlightOnUserModified; }
            set
            {
                m_bHighlightOnUserModified = value;
                OnPropertyChanged("HighlightOnUserModified");
            }
        }

        /// <summary>
        /// Flag set when user edits the value in the UI.
        /// Required to flag when to animate the highlight as opposed to when to change the UI value on changes to the environment.
        /// E.g. When a user changes a checkbox value from false to true, that is user modified.
        /// </summary>
        public bool UserModified
        {
            get
            {
                return m_bUserModified;
            }
            set
            {
                // Goes through SetUserModifiedState, so IsChecked can clear the flag with the same
                // notification.
                SetUserModifiedState(value);
            }
        }

        /// <summary>
        /// Sets the user modified state and raises the change notification.
        /// </summary>
        private void SetUserModifiedState(bool value)
        {
            m_bUserModified = value;
            OnPropertyChanged("UserModified");
        }

        /// <summary>
        /// Flags when to set the control as read-only (no editing of the value via the UI)
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return m_bIsReadOnly;
            }
            set
            {
                m_bIsReadOnly = value;
                OnPropertyChanged("IsReadOnly");
            }
        }

        /// <summary>
        /// Flag to identify whether this UACDataContext instance is enabled or not as per the UI control.
        /// e.g. True/False implies the checkbox on the UI is Enabled/Disabled.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return m_bIsEnabled;
            }
            set
            {
                m_bIsEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// Flag to identify whether the UI control for this UACDataContext is checked or not.
        /// e.g. True/False implies the checkbox on the UI is Checked/Unchecked.
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return m_bIsChecked;
            }
            set
            {
                m_bIsChecked = value;
                // The order matters to listeners: UserModified is cleared and announced before
                // IsChecked is announced. A handler reacting to IsChecked therefore already sees
                // UserModified as false.
                SetUserModifiedState(false); // to stop highlighting when not enabled
                OnPropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// Required for XAML binding.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// Called to indicate a property value has changed.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            try
            {
                // The delegate is copied first, so a handler removed on another thread between the
                // test and the call cannot lead to invoking null.
                PropertyChangedEventHandler temp = PropertyChanged;
                if (temp != null)
                    temp(this, new PropertyChangedEventArgs(propertyName));
            }
            catch (Exception exce)
            {
                // A throwing handler is logged and swallowed, so the setter still completes with
                // the value stored. Handlers after the failing one in the invocation list are not
                // called for that change.
                Ixmebex.Helpers.WindowsEvent.Log(exce);
            }
        }
    }
}
