/*
 * Wraps a WPF ComboBox of image-and-text entries keyed by UID as a unit-aware control. Items are
 * added through Add and AddSeparator. Setting SelectedItemUID or SelectedIndex, and calling Clear
 * or SetItemName, clear UserModified. Every selection change that lands on an entry is forwarded
 * to Model, together with a flag saying whether the drop-down was open. Model must be assigned
 * before selection reaches an entry; otherwise the forward throws and the exception is only
 * logged. One static gamma effect is shared by all instances.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Ixmebex.UI.Helpers;
using Ixmebex.UIControls;
using Ixmebex.Helpers;
using WpfShaderEffectLibrary;

namespace Ixmebex.UI.Controls.Simple
{
    /// <summary>
    /// Interaction logic for WpfFrameOfReferenceCombo.xaml
    /// </summary>
    public partial class WpfFrameOfReferenceCombo : UACBase
    {
        /// <summary>
        /// Static, so every instance renders through the same Gamma object, and a ColorScheme
        /// change on any instance changes the brightness of all of them.
        /// </summary>
        static private Gamma m_GammaFilter = new Gamma();

        int m_ColorScheme;
        IFrameOfReferenceComboModel m_iModel;

        public WpfFrameOfReferenceCombo()
        {
            InitializeComponent();
            // Assigns the shared filter instance itself, not a copy.
            this.Effect = m_GammaFilter;
            m_ComboBox.GotFocus += new RoutedEventHandler(m_ComboBox_GotFocus);
            m_ComboBox.SelectionChanged += new SelectionChangedEventHandler(m_ComboBox_SelectionChanged);
        }

        /// <summary>
        /// UIDs are not checked for duplicates. With duplicates, lookups by UID find only the first
        /// matching entry.
        /// </summary>
        public void Add(long uid, BitmapImage bi, string txt)
        {
            Ixmebex.UI.Controls.Simple.FORcomboEntry entry = new Ixmebex.UI.Controls.Simple.FORcomboEntry();
            entry.UID = uid;
            entry.ImageSource = bi;
            entry.Text = txt;
            m_ComboBox.Items.Add(entry);
        }

        /// <summary>
        /// A separator is not an FORcomboEntry. UID lookups skip it, and if it becomes selected,
        /// SelectedItemUID reads -1.
        /// </summary>
        public void AddSeparator()
        {
            System.Windows.Controls.Separator s = new System.Windows.Controls.Separator();
            s.Background = new SolidColorBrush(System.Windows.Media.Colors.SteelBlue);
            s.Height = 16;
            m_ComboBox.Items.Add(s);
        }

        public long SelectedItemUID
        {
            // Returns -1 when nothing is selected or the selection is a separator.
            get
            {
                Ixmebex.UI.Controls.Simple.FORcomboEntry foc = (m_ComboBox.SelectedItem as Ixmebex.UI.Controls.Simple.FORcomboEntry);
                if (foc != null)
                {
                    return foc.UID;
                }
                return -1;
            }
            set
            {
                Ixmebex.UI.Controls.Simple.FORcomboEntry foc = (m_ComboBox.SelectedItem as Ixmebex.UI.Controls.Simple.FORcomboEntry);
                long prev_uid = -1;
                if (foc != null)
                {
                    prev_uid = foc.UID;
                }
                // Setting the UID that is already selected does nothing, not even the UserModified
                // reset. For example, with UID 5 selected, setting 5 returns at once, while
                // setting 9 searches the items.
                if (value != prev_uid)
                {
                    if (value == -1)
                    {
                        m_ComboBox.SelectedIndex = -1;
                    }
                    else
                    {
                        bool bMatch = false;
                        for (int i = 0; i < m_ComboBox.Items.Count; i++)
                        {
                            foc = m_ComboBox.Items[i] as Ixmebex.UI.Controls.Simple.FORcomboEntry;
                            if (foc != null && foc.UID == value)
                            {
                                // Changing SelectedIndex raises SelectionChanged, which forwards
                                // the UID to Model. The change counts as coming from the user only
                                // if the drop-down happens to be open.
                                m_ComboBox.SelectedIndex = i;
                                bMatch = true;
                                break;
                            }
                        }
                        // An unknown UID clears the selection rather than keeping the previous
                        // one. Because SelectedItem becomes null, Model is not notified.
                        if (!bMatch)
                            m_ComboBox.SelectedIndex = -1;
                    }
                    // A programmatic selection is never left marked as a user edit.
                    this.UserModified = false;
                }

            }
        }

        public void Clear()
        {
            m_ComboBox.Items.Clear();
            this.UserModified = false;
        }

        public void SetItemName(long uid, string txt)
        {
            foreach (object o in m_ComboBox.Items)
            {
                Ixmebex.UI.Controls.Simple.FORcomboEntry foc = o as Ixmebex.UI.Controls.Simple.FORcomboEntry;
                if (foc != null && uid == foc.UID)
                {
                    foc.Text = txt;
                    break;
                }
            }
            // Runs even when no entry matches uid.
            this.UserModified = false;
        }

        public int SelectedIndex
        {
            get { return m_ComboBox.SelectedIndex; }
            set { m_ComboBox.SelectedIndex = value; this.UserModified = false; }
        }

        private void m_ComboBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // IsEnabled here is the override below, which reads the inner ComboBox, so a disabled
            // inner box never stays open after gaining focus.
            if (!IsEnabled)
                m_ComboBox.IsDropDownOpen = false;
        }

        public int ColorScheme
        {
            get { return m_ColorScheme; }
            set
            {
                try
                {
                    m_ColorScheme = value;
                    // Any value other than 0, 1 or 3 takes the default. For example, scheme 2, -1
                    // or 7 all give gamma 1.1. The value is stored even if setting the gamma
                    // throws.
                    switch (m_ColorScheme)
                    {
                        case 0: m_GammaFilter.GammaValue = 0.7f; break;
                        case 1: m_GammaFilter.GammaValue = 0.9f; break;
                        default: m_GammaFilter.GammaValue = 1.1f; break;
                        case 3: m_GammaFilter.GammaValue = 1.3f; break;
                    }
                }
                catch (Exception ex)
                {
                    Ixmebex.Helpers.WindowsEvent.Log(ex);
                }
            }
        }

        private void m_ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                Ixmebex.UI.Controls.Simple.FORcomboEntry foc = (m_ComboBox.SelectedItem as Ixmebex.UI.Controls.Simple.FORcomboEntry);
                if (foc != null)
                {
                    // An open drop-down is treated as evidence that the user made the choice.
                    // Selections made while it is closed are reported as not coming from the user.
                    bool bFromUser = m_ComboBox.IsDropDownOpen;
                    Model.SetSelectedFrameOfReference(foc.UID, bFromUser);
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// The setter updates both the inner ComboBox and the base control so that they agree, and
        /// the getter reports the inner one.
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


        public bool IsVisible
        {
            get { return this.Visibility == System.Windows.Visibility.Visible; }
            // false maps to Hidden, which keeps the control's layout space. The getter returns
            // false for both Hidden and Collapsed.
            set { this.Visibility = value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden ; }
        }

        public bool IsDropDownOpen
        {
            get { return m_ComboBox.IsDropDownOpen; }
            set { m_ComboBox.IsDropDownOpen = value; }
        }

        public System.Windows.HorizontalAlignment HorizontalContentAlignment
        {
            get { return m_ComboBox.HorizontalContentAlignment; }
            set { m_ComboBox.HorizontalContentAlignment = value; }
        }

        public int Count
        {
            get { return m_ComboBox.Items.Count; }
        }

        /// <summary>
        /// This is the live collection. Items added directly, and not through Add, take part in UID
        /// lookups only if they are FORcomboEntry instances.
        /// </summary>
        public System.Windows.Controls.ItemCollection Items
        {
            get { return m_ComboBox.Items; }
        }

        public IFrameOfReferenceComboModel Model
        {
            get { return m_iModel; }
            set { m_iModel = value; }
        }

    }
}
