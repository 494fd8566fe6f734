/*
 * A base WPF user control that keeps its editable state in a UACDataContext object assigned as its
 * own DataContext. The read-only, enabled, checked, highlight and user-modified properties all
 * read and write that object. Derived controls respond to modification changes and undo by
 * overriding two empty hooks. Change and property-changed events are raised to subscribers, and
 * every exception is written to the event log instead of being thrown.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Ixmebex.Helpers;
using Ixmebex.UI.Interfaces;

namespace Ixmebex.UI.Helpers
{
    public class UACBase : UserControl, INotifyPropertyChanged, IUnitAwareControl2
    {
        #region Constructor/Destructor

        public UACBase()
        {
            try
            {
                // This is the first step, so if it throws, DataContext is never assigned and the
                // margin and padding are left unchanged.
                this.Resources.Add("UACBaseInstance", this);
                // The forwarding properties below read from this object, so it must be in place
                // before any of them is used.
                this.UACDataContext = new UACDataContext();

                this.Margin = new Thickness(0);
                this.Padding = new Thickness(0);
            }
            catch (Exception Er)
            {
                WindowsEvent.Log(Er);
            }
        }

        #endregion


        #region Public methods

        public UACDataContext GetUACDataContext()
        {
            // Returns null when DataContext holds an object of any other type, exactly like the
            // UACDataContext property getter.
            return this.DataContext as UACDataContext;
        }

        #endregion


        #region Public properties

        public UACDataContext UACDataContext
        {
            // If DataContext has been replaced with another type, this returns null and every
            // property that forwards to it throws; inside the UserModified setter that exception
            // is logged instead.
            get { return this.DataContext as UACDataContext; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// Starts as an empty string, not null, so a derived control can read it before any value
        /// has been saved.
        /// </summary>
        private object m_ValueBeforeSet = "";       // For 'Undo' operations.
        protected object ValueBeforeSet
        {
            get { return m_ValueBeforeSet; }
            set { m_ValueBeforeSet = value; }
        }

        private object m_LastGoodItem = "";    // For control validation.
        protected object LastGoodItem
        {
            get { return m_LastGoodItem; }
            set { m_LastGoodItem = value; }
        }

        bool m_bOnlyFireUACChangeEventOnValidateOrUndo = false;
        public bool OnlyFireUACChangeEventOnValidateOrUndo
        {
            get { return m_bOnlyFireUACChangeEventOnValidateOrUndo; }
            set { m_bOnlyFireUACChangeEventOnValidateOrUndo = value; }
        }

        public bool HighlightOnUserModified
        {
            get { return this.UACDataContext.HighlightOnUserModified; }
            set { this.UACDataContext.HighlightOnUserModified = value; }
        }

        public bool UserModified
        {
            get { return this.UACDataContext.UserModified; }
            set
            {
                try
                {
                    // The data context is updated before the hook runs, so the hook sees the new
                    // value through UserModified; if the hook throws, the new value is kept.
                    this.UACDataContext.UserModified = value;
                    UserModified_DerivedImplementation(value);
                }
                catch (Exception Er)
                {
                    WindowsEvent.Log(Er);
                }
            }
        }

        public void UndoModification()
        {
            // When nothing was modified this does nothing, so the undo hook runs only after a real
            // change.
            if (UserModified)
            {
                try
                {
                    // Clears the flag directly instead of through the UserModified setter, so only
                    // the undo hook runs, not UserModified_DerivedImplementation.
                    this.UACDataContext.UserModified = false;
                    UndoModification_DerivedImplementation();
                }
                catch (Exception Er)
                {
                    WindowsEvent.Log(Er);
                }
            }
        }

        public event UACChangeDelegate2 UACChangeEvent;
        public void FireUACChangeEvent(object sender, UACChangeEventArgs2 args)
        {
            try
            {
                if (UACChangeEvent != null)
                {
                    // If one handler throws, the handlers after it in the invocation list are
                    // skipped and the exception is logged.
                    UACChangeEvent(sender, args);
                }
            }
            catch (Exception Er)
            {
                WindowsEvent.Log(Er);
            }
        }

        #endregion


        #region Methods that can be overridden

        protected virtual void UserModified_DerivedImplementation(bool bUserModified) { }
        protected virtual void UndoModification_DerivedImplementation() { }

        #endregion


        #region Properties that can be overridden

        public virtual bool IsReadOnly
        {
            get { return this.UACDataContext.IsReadOnly; }
            set { this.UACDataContext.IsReadOnly = value; }
        }

        /// <summary>
        /// Hides UIElement.IsEnabled; code that reaches the control through a UIElement reference
        /// gets the framework property, not the data-context value.
        /// </summary>
        public virtual bool IsEnabled
        {
            get { return this.UACDataContext.IsEnabled; }
            set { this.UACDataContext.IsEnabled = value; }
        }

        public virtual bool IsChecked
        {
            get { return this.UACDataContext.IsChecked; }
            set { this.UACDataContext.IsChecked = value; }
        }

        #endregion


        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            try
            {
                // Copying to a local means an unsubscribe after the null check cannot leave a null
                // delegate to call.
                PropertyChangedEventHandler ev = PropertyChanged;
                if (ev != null)
                    ev(this, new PropertyChangedEventArgs(propertyName));
            }
            catch (Exception Er)
            {
                WindowsEvent.Log(Er);
            }
        }

        #endregion
    }
}
