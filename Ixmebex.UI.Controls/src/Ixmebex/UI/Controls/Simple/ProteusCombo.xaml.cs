/*
 * Wraps a WPF ComboBox in a UACBase-derived control that tracks whether the current selection
 * differs from LastGoodItem, the value last taken as the baseline. The Text, SelectedIndex and
 * SelectedItem setters raise m_bProgrammaticallySet around each change, so the SelectionChanged it
 * raises at once clears UserModified instead of counting as a user edit. A user pick, or typed
 * text confirmed with Return, goes through one of two validation methods. These either set
 * UACDataContext.UserModified and fire a NewValue change event, or revert to LastGoodItem when the
 * value is not in the list. Escape undoes through the base class, and one static Gamma
 * pixel-shader effect sets the contrast of every instance.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Ixmebex.Helpers;
using Ixmebex.UI.Interfaces;
using WpfShaderEffectLibrary;

namespace Ixmebex.UI.Controls.Simple
{
    /// <summary>
    /// Logic for ProteusCombo.xaml, a user control derived from __UserControl__ that contains a combo box in its visual tree.  This
    /// combo box can be used to display item that the user can select from.
    /// </summary>
    public partial class ProteusCombo : Helpers.UACBase
    {
        /// <summary>
        /// Static, so every ProteusCombo shares this one effect instance, and setting ColorScheme
        /// on any control changes the gamma shown by all of them.
        /// </summary>
        private static Gamma m_GammaFilter = new Gamma();       //Object used to adjust the contrast in the system using an HLSL pixel shader

        // Public events that can be subscribed to
        public event SelectionChangedEventHandler SelectionChangedEvent;
        public event EventHandler DropDownClosedEvent;

        /// <summary>
        /// Checked first in the KeyDown handler. When false, every key reaching that handler is
        /// marked handled, Escape and Return included, so neither undo nor text validation can
        /// start from the keyboard.
        /// </summary>
        private bool m_bAllowKeyboardInput = true;
        /// <summary>
        /// True only while a programmatic Text, SelectedIndex or SelectedItem set is running. Both
        /// validation methods read it and return early after clearing UserModified.
        /// </summary>
        private bool m_bProgrammaticallySet;
        private int m_ColorScheme;

        /// <summary>
        /// Allows you to get/set the value used to adjust the contrast of the system using an HLSL pixel shader.  This allows you to raise/lower the contrast in
        /// controls across all unit types on events such as changing to Normal or Bright mode where the mode can be different for different unit types.
        /// </summary>
        public int ColorScheme
        {
            get { return m_ColorScheme; }
            set 
            {
                try
                {
                    m_ColorScheme = value;
                    // The number is stored before this switch, so the getter returns it even if
                    // applying the gamma throws and is only logged. The mapping is 0 to 0.9, 1 to
                    // 1.1 and 3 to 1.5. Any other number, 2 or a negative one included, falls to
                    // the default of 1.3.
                    switch (m_ColorScheme)
                    {
                        case 0:  //undisplayed mode for now
                            m_GammaFilter.GammaValue = 0.9f;        
                            break;
                        case 1:     //normal mode
                            m_GammaFilter.GammaValue = 1.1f;
                            break;
                        default: //v normal - undisplayed for now
                            m_GammaFilter.GammaValue = 1.3f;
                            break;
                        case 3:     //bright mode
                            m_GammaFilter.GammaValue = 1.5f;
                            break;
                    }
                }
                catch (System.Exception e)
                {
                    Ixmebex.Helpers.WindowsEvent.Log(e);
                }
            }
        }

        /// <summary>
        /// Allows you to get/set whether keyboard user input is accepted or not.  If keyboard input is not accepted the user can still change the combo binding through other mechanisms
        /// such as using the up/down arrow or selecting an item in an opened drop down bos with the mouse.
        /// </summary>
        public bool AllowKeyboardInput
        {
            get { return m_bAllowKeyboardInput; }
            set
            {
                m_bAllowKeyboardInput = value;
            }
        }

        /// <summary>
        /// Class used to encapsulate a value along with a label that can be added to the combo list.
        /// </summary>
        public class ComboEntry
        {
            private string m_sName; //The label to display in the combo list
            private object m_Tag;   //The underlying value that the text label represents

            /// <summary>
            /// The name is what the list shows and what every label match in this control compares.
            /// The tag is reached only through the Tag property and SelectedItemTag.
            /// </summary>
            public ComboEntry(string Name, object Tag)
            {
                m_sName = Name;
                m_Tag = Tag;
            }

            // Overridden to return the label rather than the class name
            public override string ToString()
            {
                return m_sName;
            }

            /// <summary>
            /// Allows you to get the value of the underlying tag.  The data stored in m_Tag
            /// </summary>
            public object Tag
            {
                get { return m_Tag; }
            }
        }

         /// <summary>
        /// Constructor
        /// </summary>
        public ProteusCombo()
        {
            // InitializeComponent creates m_ComboBox from the XAML, so it must run before the
            // effect is applied and the handlers below are attached.
            InitializeComponent();
            this.Effect = m_GammaFilter;

            m_ComboBox.GotFocus += new RoutedEventHandler(m_ComboBox_GotFocus);
            m_ComboBox.LostFocus += new RoutedEventHandler(m_ComboBox_LostFocus);
            m_ComboBox.KeyDown += new KeyEventHandler(m_ComboBox_KeyDown);
            m_ComboBox.SelectionChanged += new SelectionChangedEventHandler(m_ComboBox_SelectionChanged);
            m_ComboBox.DropDownOpened += new EventHandler(m_ComboBox_DropDownOpened);
            m_ComboBox.DropDownClosed += new EventHandler(m_ComboBox_DropDownClosed);
        }

        #region Overrides of UACBase

        /// <summary>
        /// Sets LastGoodItem, the baseline that the validation methods compare against and that
        /// undo restores. With true it keeps ValueBeforeSet, the selection captured just before the
        /// last programmatic Text set. With false it adopts the item selected now. Example: with
        /// 'Manual' selected, false makes 'Manual' the baseline.
        /// </summary>
        protected override void UserModified_DerivedImplementation(bool bUserModified)
        {
            LastGoodItem = (bUserModified) ? ValueBeforeSet : m_ComboBox.SelectedItem;
        }

        protected override void UndoModification_DerivedImplementation()
        {
            // Restores the label of LastGoodItem, or empty text when there is no baseline. The
            // Reset event then carries the text read after this assignment, so listeners see the
            // restored value.
            m_ComboBox.Text = (LastGoodItem != null) ? LastGoodItem.ToString() : "";
            FireUACChangeEvent(this, new UACChangeEventArgs2(ChangeType2.Reset, Name, m_ComboBox.Text, this));
        }

        /// <summary>
        /// Setting updates both the inner combo box and the base control. The getter reports the
        /// inner combo box, which the focus, drop-down and key handlers consult to block use while
        /// disabled.
        /// </summary>
        public override bool IsEnabled
        {
            get
            {
                return m_ComboBox.IsEnabled;
            }

            set
            {
                m_ComboBox.IsEnabled = value;
                base.IsEnabled = value;
            }
        }

        #endregion

        /// <summary>
        /// Allows you to get/set whether this control is visible or not using a Boolean rather than WPF's visibility enum e.g. if true this control is visible and vice versa.
        /// </summary>
        public bool IsVisible
        {
            // Only Visible reads as true, so Collapsed and Hidden both read false. Setting false
            // uses Hidden, which keeps the control's layout space.
            get { return Visibility == Visibility.Visible ? true : false; }
            set { Visibility = value ? Visibility.Visible : Visibility.Hidden; }
        }

        /// <summary>
        /// Gets/Sets whether the drop down list associated with the combo box is open or not.
        /// </summary>
        public bool IsDropDownOpen
        {
            get { return m_ComboBox.IsDropDownOpen; }
            set { m_ComboBox.IsDropDownOpen = value; }
        }

        /// <summary>
        /// Gets/Sets the horizontal position of the item in the combo list.
        /// </summary>
        public HorizontalAlignment HorizontalContentAlignment
        {
            get { return m_ComboBox.HorizontalContentAlignment; }
            set { m_ComboBox.HorizontalContentAlignment = value; }
        }

        /// <summary>
        /// Mirrors the indexer in the combo box.  This uses the underlying item vs the UI label.
        /// </summary>
        public object this[int nIndex]
        {
            get
            {
                // An index that is negative, or equal to or beyond Count, returns null instead of
                // throwing, so it reads the same as a stored null item.
                return (nIndex < Count && nIndex >= 0) ? m_ComboBox.Items[nIndex] : null;
            }
        }

        /// <summary>
        /// Returns the amount of items in the list.
        /// </summary>
        public int Count
        {
            get { return m_ComboBox.Items.Count; }
        }

        /// <summary>
        /// Allows you to get the items that are in the combo box.
        /// </summary>
        public ItemCollection Items
        {
            get { return m_ComboBox.Items; }
        }

        /// <summary>
        /// Sets/Retrieves the actual text value in the combo box using its underlying item.
        /// </summary>
        public string Text
        {
            get { return m_ComboBox.Text; }
            set 
            {
                // The flag goes up before the inner combo box changes, so the SelectionChanged
                // raised by that change takes the early-return path in
                // ValidateSelectionAgainstListItems.
                m_bProgrammaticallySet = true;
                // Captured before the assignment for UserModified_DerivedImplementation to use
                // when called with true. The SelectedIndex and SelectedItem setters leave it
                // unchanged.
                ValueBeforeSet = m_ComboBox.SelectedItem;
                m_ComboBox.Text = value;
                UserModified = false;
                m_bProgrammaticallySet = false;
            }
        }

        /// <summary>
        /// Sets/Retrieves the currently selected index in the combo box.
        /// </summary>
        public int SelectedIndex
        {
            get { return m_ComboBox.SelectedIndex; }
            set
            {
                // Same guard as Text: the flag covers the selection change, and UserModified is
                // cleared afterwards, so a value set by code never stays marked as a user edit.
                m_bProgrammaticallySet = true;
                m_ComboBox.SelectedIndex = value;
                UserModified = false;
                m_bProgrammaticallySet = false;
            }
        }

        /// <summary>
        /// Sets/Retrieves the currently selected item in the combo box.  This is the underlying object which can be different to its displayed text.
        /// </summary>
        public object SelectedItem
        {
            get { return m_ComboBox.SelectedItem; }
            set 
            {
                // The validation reverts and SelectedItemTag select through this setter, so a
                // revert never re-enters full validation.
                m_bProgrammaticallySet = true;
                m_ComboBox.SelectedItem = value;
                UserModified = false;
                m_bProgrammaticallySet = false;
            }
        }


        #region ComboBox Event Handlers

        // Used to prevent focus when the control is disabled
        void m_ComboBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // When disabled, arriving focus closes the drop-down, so the list cannot be used to
            // pick.
            if (!IsEnabled)
            {
                m_ComboBox.IsDropDownOpen = false;
            }
        }

        // Not used
        void m_ComboBox_LostFocus(object sender, RoutedEventArgs e)
        {

        }

        // Handles window wide Esc key interception.  If the combo box has focus then check if the event is Esc and handle it if so
        void m_ComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (!m_bAllowKeyboardInput)
                {
                    e.Handled = true;
                    return;
                }

                // Keys are swallowed while disabled or when the list holds zero or one item. In
                // those cases even Escape does not undo.
                if (!IsEnabled || Count<2)
                {
                    e.Handled = true;
                    return;
                }

                if (e.Key == Key.Escape)
                {
                    //Undomodification will set the selected item to the initial value when the drop down list was opened.
                    UndoModification();
                    e.Handled = true;
                }
                else
                {
                    // Any key other than Escape counts as a user edit. The shared context is
                    // marked modified, and a NewValue event fires with whatever text the combo box
                    // holds when the key event arrives, before any Return validation.
                    UACDataContext.UserModified = true;

                    FireUACChangeEvent(this, new UACChangeEventArgs2(ChangeType2.NewValue, Name, m_ComboBox.Text, this));

                    if (e.Key == Key.Return)
                    {
                        // Return checks the typed text against the list. A case-insensitive match
                        // to an item label keeps it; anything else reverts to LastGoodItem or
                        // empty text.
                        ValidateTextBoxAgainstListItems();
                    }
                }
            }
            catch (Exception err)
            {
                Ixmebex.Helpers.WindowsEvent.Log(err);
            }
        }

        void m_ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Validation runs before listeners are told. A revert inside it raises a nested
                // SelectionChanged that is forwarded first, so subscribers then also receive this
                // outer event with its original arguments.
                ValidateSelectionAgainstListItems();
                if (SelectionChangedEvent != null)
                {
                    SelectionChangedEvent(this, e);
                }
            }
            catch (Exception err)
            {
                Ixmebex.Helpers.WindowsEvent.Log(err);
            }
        }

        // Used to check for focus when the drop down box is open and also to prevent it being opened when the control is disabled
        void m_ComboBox_DropDownOpened(object sender, EventArgs e)
        {
            if (!IsEnabled)
            {
                m_ComboBox.IsDropDownOpen = false;
            }
        }

        void m_ComboBox_DropDownClosed(object sender, EventArgs e)
        {
            if (DropDownClosedEvent != null)
            {
                DropDownClosedEvent(this, EventArgs.Empty);
            }
        }


        #endregion

        /// <summary>
        /// Clears all items from the combo items.
        /// </summary>
        public void Clear()
        {
            // Removing items clears the inner selection and raises SelectionChanged. With no
            // selected item, validation fires no change event, and LastGoodItem keeps its old
            // value.
            m_ComboBox.Items.Clear();
        }

        /// <summary>
        /// Adds the passed object to the combo box.  Note, the string output from ToString will be displayed as the text label in this combo box
        /// </summary>
        /// <param name="o"></param>
        public void Add(object o)
        {
            // Items are stored as given. Their ToString output is the label used both for display
            // and for every match in this control.
            m_ComboBox.Items.Add(o);
        }

        /// <summary>
        /// Adds a range of items to the combo list.  Note, the string output from ToString will be displayed as the text label in this combo box
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="range"></param>
        public void AddRange<T>(T[] range)
        {
            if (range != null)
            {
                foreach (T o in range)
                {
                    m_ComboBox.Items.Add(o);
                }
            }
        }

        /// <summary>
        /// Addes a range of items to the combo list.  These items will be instances of a ComboEnumItem which will display the enum's description attribute if one
        /// exists otherwise the toString value from the enum itself.
        /// </summary>
        /// <param name="range"></param>
        public void AddRange(ComboEnumItem[] range)
        {
            if (range != null)
            {
                foreach (ComboEnumItem o in range)
                {
                    m_ComboBox.Items.Add(o);
                }
            }
        }

        /// <summary>
        /// Searches the combo list for the passed string query.  This search is case sensitive and the first letter does not have to be the first char.
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public int FindString(string query)
        {
            bool bFound = false;
            int nIndex = 0;

            // Returns the index of the first item whose label contains the query, case-sensitive
            // and at any position, or -1. Example: with 'Alpha' and 'Beta', 'eta' gives 1 and
            // 'beta' gives -1. An empty query matches the first item, giving 0 on any non-empty
            // list, and a null query throws from String.Contains.
            foreach (object o in m_ComboBox.Items)
            {
                if (o.ToString().Contains(query))
                {
                    bFound = true;
                    break;
                }
                else
                {
                    nIndex++;
                }
            }

            if (bFound)
            {
                return nIndex;
            }

            return -1;
        }

        /// <summary>
        /// Searches the combo list for the string passed in.  The search is case insensitve and the full string must be found (i.e. no substrings allowed).
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public int FindStringExact(string query)
        {
            bool bFound = false;
            int nIndex = 0;

            foreach (object o in m_ComboBox.Items)
            {
                // Whole labels are compared by character code, ignoring case. With 'Alpha' and
                // 'Beta', 'BETA' gives 1 but 'Bet' gives -1.
                if (String.Compare(o.ToString(), query, StringComparison.OrdinalIgnoreCase)==0)
                {
                    bFound = true;
                    break;
                }
                else
                {
                    nIndex++;
                }
            }

            if (bFound)
            {
                return nIndex;
            }

            return -1;
        }

        /// <summary>
        /// Private helper method to comare the passed query against the text labels displayed in the combo list.  
        /// </summary>
        /// <param name="queryString"></param>
        /// <returns></returns>
        private bool ItemListContains(string queryString)
        {
            bool bResult = false;

            // Null or empty text never matches, so clearing the text and pressing Return always
            // takes the revert branch of validation.
            if (!String.IsNullOrEmpty(queryString))
            {
                for (int n = 0; n < m_ComboBox.Items.Count; n++)
                {
                    string sItemName = m_ComboBox.Items[n].ToString();

                    if (String.Compare(queryString, sItemName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        bResult = true;
                        break;
                    }
                }
            }

            return bResult;
        }

        /// <summary>
        /// Matches the selection in the combo box against the underlying list of items and reverts to a 'sensible' state if the choice does not exist in the list.
        /// </summary>
        private void ValidateSelectionAgainstListItems()
        {
            // Changes made by code end here, including the reverts made below through SelectedItem
            // and Text: UserModified is cleared and no event fires.
            if (m_bProgrammaticallySet)
            {
                UserModified = false;
                return;
            }

            // A null selection, as after Clear, produces no change event.
            if (m_ComboBox.SelectedItem != null)
            {
                // The selection comes from Items, so this check fails when the selected item's
                // label is empty, which sends it to the revert branch.
                if (ItemListContains(m_ComboBox.SelectedItem.ToString()))
                {
                    if (LastGoodItem != null)
                    {
                        // The label is compared with the baseline, ignoring case. Picking 'AUTO'
                        // when LastGoodItem shows 'Auto' counts as unchanged and clears the shared
                        // flag, while picking 'Manual' sets it. Either way a NewValue event
                        // carries the current text.
                        if (String.Compare(m_ComboBox.SelectedItem.ToString(), LastGoodItem.ToString(), StringComparison.OrdinalIgnoreCase) != 0)
                        {
                            UACDataContext.UserModified = true;
                            FireUACChangeEvent(this, new UACChangeEventArgs2(ChangeType2.NewValue, Name, m_ComboBox.Text, this));
                        }
                        else
                        {
                            UACDataContext.UserModified = false;
                            FireUACChangeEvent(this, new UACChangeEventArgs2(ChangeType2.NewValue, Name, m_ComboBox.Text, this));
                        }
                    }
                    else
                    {
                        // With no baseline yet, any valid pick counts as a user modification.
                        UACDataContext.UserModified = true;
                        FireUACChangeEvent(this, new UACChangeEventArgs2(ChangeType2.NewValue, Name, m_ComboBox.Text, this));
                    }
                }
                else
                {
                    // Reverting goes through SelectedItem or Text, which raise
                    // m_bProgrammaticallySet, so the nested SelectionChanged returns early instead
                    // of recursing here. The event below then reports the restored text.
                    if (LastGoodItem != null)
                    {
                        SelectedItem = LastGoodItem;
                    }
                    else
                    {
                        Text = "";
                    }
                    FireUACChangeEvent(this, new UACChangeEventArgs2(ChangeType2.NewValue, Name, m_ComboBox.Text, this));
                }
            }
        }

        /// <summary>
        /// Matches the text value in the combo box against the underlying list of items and reverts to a 'sensible' state if the choice does not exist in the list.
        /// </summary>
        private void ValidateTextBoxAgainstListItems()
        {
            if (m_bProgrammaticallySet)
            {
                UserModified = false;
                return;
            }

            if (ItemListContains(m_ComboBox.Text))
            {
                if (LastGoodItem!=null)
                {
                    // Example: typed 'manual' with baseline 'Manual' is unchanged and clears the
                    // shared flag, while typed 'Auto' with baseline 'Manual' sets it.
                    if (String.Compare(m_ComboBox.Text, LastGoodItem.ToString(), StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        UACDataContext.UserModified = true;
                        FireUACChangeEvent(this, new UACChangeEventArgs2(ChangeType2.NewValue, Name, m_ComboBox.Text, this));
                    }
                    else
                    {
                        UACDataContext.UserModified = false;
                        FireUACChangeEvent(this, new UACChangeEventArgs2(ChangeType2.NewValue, Name, m_ComboBox.Text, this));
                    }
                }
                else
                {
                    UACDataContext.UserModified = true;
                    FireUACChangeEvent(this, new UACChangeEventArgs2(ChangeType2.NewValue, Name, m_ComboBox.Text, this));
                }
            }
            else
            {
                // Example: typed 'Autoo' matches no label, so LastGoodItem is reselected, or the
                // text is cleared when there is none.
                if (LastGoodItem != null)
                {
                    SelectedItem = LastGoodItem;
                }
                else
                {
                    Text = "";
                }
                FireUACChangeEvent(this, new UACChangeEventArgs2(ChangeType2.NewValue, Name, m_ComboBox.Text, this));
            }
        }

        //Add the passed name and tag as a ComboEntry item to the Combobox.  A combo entry item is used to convey both a Name (to be displayed) and an underlying object to be returned
        //and is recognised by the SelectedItemTag property which allows the user to get/set the Tag object.
        public void Add(string sName, object tag)
        {
            Add(new ComboEntry(sName, tag));
        }

        //Allows you to get/set the underlying Tag object associated with a combo entry added to the Combo box with the Add(string Name, Object tag) available on the control.  This method can be used
        //to select an item by specifying the underlying object rather than the text label and is maintained to assist with existing context that makes this assumption.
        public object SelectedItemTag
        {
            //If no item is selected return null. If an item is selected then it must be a valid combo entry and an object will be returned where the underlying object could be null.
            get
            {
                object objTmp = null;
                // A selected item that is not a ComboEntry also yields null, so null does not
                // prove that nothing is selected.
                ComboEntry entry = SelectedItem as ComboEntry;
                if (entry != null)
                {
                    objTmp = entry.Tag;
                }
                return objTmp;
            }
            set
            {
                // Scans in order and selects the first ComboEntry whose tag is equal by the static
                // Object.Equals. A null value matches a null tag, and boxed values compare by
                // value, so a boxed 5 matches a boxed 5. With no match the selection is unchanged,
                // and because the pick goes through SelectedIndex it counts as programmatic.
                for (int n = 0; n < Count; n++)
                {
                    ComboEntry entry = this[n] as ComboEntry;
                    if (entry != null)
                    {
                        if (Equals(entry.Tag, value))
                        {
                            SelectedIndex = n;
                            break;
                        }
                    }
                }
            }
        }
    }
}
