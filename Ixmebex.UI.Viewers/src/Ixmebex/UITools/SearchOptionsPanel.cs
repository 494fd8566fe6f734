/*
 * Lets a user pick which logged event types to show and enter a keyword, then asks the host to run
 * a new event query. Any checkbox change, a click on Go or a click on Clear raises
 * StartEventQuery; typing in the keyword box only enables or disables the two buttons. The host
 * then reads the choices back through GetSelectedEventTypes, IsEventTypeSelected and GetKeyword.
 * The constructor sets the checkbox defaults before it attaches the handlers, so those defaults
 * never raise a query.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ixmebex.EventModel;
using Ixmebex.UIControls;

namespace Ixmebex.UITools
{
    public partial class SearchOptionsPanel : AnimatedPanelControl
    {
        #region Public Events
        /// <summary>
        /// Raised with this panel as sender and EventArgs.Empty, so it carries no data; subscribers
        /// must read the current selection and keyword back from the panel.
        /// </summary>
        public event EventHandler StartEventQuery;
        #endregion

        #region Public Properties

        /// <summary>
        /// Handle to the event types GroupBox object.
        /// </summary>
        public StandardGroupBox EventTypesGroupBox
        {
            get
            {
                return m_EventTypesGroupBox;
            }
            // The setter only swaps the field. It does not move controls in or out of Controls,
            // and the checkbox fields keep pointing at the controls the designer created.
            set
            {
                m_EventTypesGroupBox = value;
            }
        }
        /// <summary>
        /// Handle to the keyword text match GroupBox object.
        /// </summary>
        public StandardGroupBox TextMatchGroupBox
        {
            get
            {
                return m_TextMatchGroupBox;
            }
            set
            {
                m_TextMatchGroupBox = value;
            }
        }
        /// <summary>
        /// Handle to the time GroupBox object.
        /// </summary>
        public StandardGroupBox TimeGroupBox
        {
            get
            {
                return m_TimeGroupBox;
            }
            set
            {
                m_TimeGroupBox = value;
            }
        }

        #endregion
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public SearchOptionsPanel()
        {
            // Must run first, because every control field used below is created here.
            InitializeComponent();

            // Set some defaults on the checkboxes
            m_SystemInformationCheckBox.Checked = true;
            // These assignments come before the CheckedChanged hooks further down, so they set
            // state without raising StartEventQuery.
            m_SystemWarningsCheckBox.Checked = true;
            m_SystemAlarmEventsCheckBox.Checked = false;
            m_AcousticInformationCheckBox.Checked = false;
            m_DebugTraceCheckBox.Checked = false;
            m_UserTransactionsCheckBox.Checked = false;

            // Replaces the image the designer loaded from resources.
            m_SearchForTextButton.Image = Ixmebex.UIControls.ImageProvider.GetMagnifyingGlassImage();
            
            // Hook up the event notification for quering new events
            m_SearchForTextButton.Click += EventQueryChanged;

            // Hook up the event notification for get a new event query for filtering event types
            m_AcousticInformationCheckBox.CheckedChanged += new EventHandler(EventQueryChanged);
            // All six checkboxes share one handler, so each individual toggle raises a separate
            // query.
            m_SystemInformationCheckBox.CheckedChanged += new EventHandler(EventQueryChanged);
            m_DebugTraceCheckBox.CheckedChanged += new EventHandler(EventQueryChanged);
            m_SystemWarningsCheckBox.CheckedChanged += new EventHandler(EventQueryChanged);
            m_SystemAlarmEventsCheckBox.CheckedChanged += new EventHandler(EventQueryChanged);
            m_UserTransactionsCheckBox.CheckedChanged += new EventHandler(EventQueryChanged);

            // Adjust the 'clear search' and 'go' buttons enabled status
            m_ClearSearchButton.Enabled = false;
            // Both start disabled because the keyword box starts empty; the TextChanged handler
            // keeps them in step from then on.
            m_SearchForTextButton.Enabled = false;

            // Animated so set double buffering
            DoubleBuffered = true;

            // Data Entry is on the right side (looking at the control) so set gripper bar visibility on right
            ExpandBarSide = eExpandBarSide.Right;

            SettingDayTimeColorsChanged();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Resets the contents of the search options
        /// </summary>
        public void Reset()
        {
            // Each box whose value actually flips raises StartEventQuery. Starting from the
            // constructor defaults, only the alarms box flips (false to true), so exactly one
            // query is raised. The keyword text is left unchanged.
            m_SystemWarningsCheckBox.Checked = true;
            m_SystemAlarmEventsCheckBox.Checked = true;
            m_SystemInformationCheckBox.Checked = true;
            m_AcousticInformationCheckBox.Checked = false;
            m_UserTransactionsCheckBox.Checked = false;
            m_DebugTraceCheckBox.Checked = false;
        }

        /// <summary>
        /// Gets the list of event types that should be selected.
        /// </summary>
        public List<eEventType> GetSelectedEventTypes()
        {
            // Builds a new list on every call, in the fixed order of the checks below rather than
            // the on-screen order. When no box is checked, the list is empty, not null. For
            // example, with System Info and Debug Trace checked it returns [SystemInformation,
            // DebugTrace].
            List<eEventType> types = new List<eEventType>();
            
            if (m_SystemInformationCheckBox.Checked == true)
            {
                types.Add(eEventType.information);
            }
            if (m_SystemAlarmEventsCheckBox.Checked == true)
            {
                types.Add(eEventType.alarm);
            }
            if (m_SystemWarningsCheckBox.Checked == true)
            {
                types.Add(eEventType.warning);
            }
            if (m_UserTransactionsCheckBox.Checked == true)
            {
                types.Add(eEventType.transaction);
            }
            if (m_DebugTraceCheckBox.Checked == true)
            {
                types.Add(eEventType.trace);
            }
            if (m_AcousticInformationCheckBox.Checked == true)
            {
                types.Add(eEventType.acoustic);
            }

            return types;
        }

        /// <summary>
        /// Gets a flag to indicate if an event type is selected.
        /// </summary>
        /// <param name="type">Type of event to test.</param>
        /// <returns>True if the event type is selected. False otherwise.</returns>
        public bool IsEventTypeSelected(eEventType type)
        {
            bool isSelected = false;

            // Any enum value not listed below falls through to default and returns false.
            switch (type)
            {
                case eEventType.trace:
                    isSelected = m_DebugTraceCheckBox.Checked;
                    break;
                case eEventType.alarm:
                    isSelected = m_SystemAlarmEventsCheckBox.Checked;
                    break;
                case eEventType.information:
                    isSelected = m_SystemInformationCheckBox.Checked;
                    break;
                case eEventType.warning:
                    isSelected = m_SystemWarningsCheckBox.Checked;
                    break;
                case eEventType.transaction:
                    isSelected = m_UserTransactionsCheckBox.Checked;
                    break;
                case eEventType.acoustic:
                    isSelected = m_AcousticInformationCheckBox.Checked;
                    break;
                default:
                    break;
            }

            return isSelected;
        }

        /// <summary>
        /// Gets the keyword to use for text matching.
        /// </summary>
        /// <returns>The keyword as set in the edit control.</returns>
        public string GetKeyword()
        {
            // Returns the raw text with no trimming; it may be empty.
            return m_SummaryMatchTextBox.Text;
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Handle a change in text for the keyword search box.
        /// </summary>
        /// <param name="sender">Not used.</param>
        /// <param name="e">Not used.</param>
        private void m_SummaryMatchTextBox_TextChanged(object sender, EventArgs e)
        {
            // Any character counts here, so a keyword of only spaces still enables Go and Clear.
            if (m_SummaryMatchTextBox.Text.Length > 0)
            {
                m_ClearSearchButton.Enabled = true;
                m_SearchForTextButton.Enabled = true;
            }
            else
            {
                m_ClearSearchButton.Enabled = false;
                m_SearchForTextButton.Enabled = false; 
            }
        }
        /// <summary>
        /// Handle the clear search text button being pressed.
        /// </summary>
        /// <param name="sender">Not used.</param>
        /// <param name="e">Not used.</param>
        private void m_ClearSearchButton_Click(object sender, EventArgs e)
        {
            // Setting the text to empty fires TextChanged, which disables both Go and Clear.
            m_SummaryMatchTextBox.Text = string.Empty;
            // Invalidate followed by Update repaints the emptied box straight away, before the
            // query below starts.
            m_SummaryMatchTextBox.Invalidate();
            m_SummaryMatchTextBox.Update();

            // Passing null arguments is fine because EventQueryChanged ignores both of them.
            EventQueryChanged(null, null);
        }
        /// <summary>
        /// Notify the parent of a new query request
        /// </summary>
        /// <param name="sender">Not used.</param>
        /// <param name="e">Not used.</param>
        private void EventQueryChanged(object sender, EventArgs e)
        {
            // With no subscribers nothing happens. The sender is always this panel, whichever
            // control triggered the call.
            if (StartEventQuery != null)
            {
                StartEventQuery(this, EventArgs.Empty);
            }
        }
        #endregion
    }
}
