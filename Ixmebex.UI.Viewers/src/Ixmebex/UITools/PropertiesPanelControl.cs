/*
 * The alarms viewer's fold-away side panel. At the top it holds the alarm severity filter; below
 * it, in the same place, the details of the selected alarm or of the selected system event, the
 * viewer showing whichever fits what was selected. SelectedEventType records which kind that is.
 * The options count as visible while the panel is tall enough to show the whole filter.
 */
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.UIControls;

namespace Ixmebex.UITools
{
    public class PropertiesPanelControl : AnimatedPanelControl
    {
        public enum eSelectedEventType
        {
            None,
            Alarm,
            System
        }

        private const int ChildMargin = 6;

        private readonly AlarmTypesFilterControl m_AlarmsFilterControl = new AlarmTypesFilterControl();
        private readonly AlarmPropertiesControl m_AlarmPropertiesControl = new AlarmPropertiesControl();
        private readonly EventPropertiesControl m_EventPropertiesControl = new EventPropertiesControl();

        public PropertiesPanelControl()
        {
            m_AlarmsFilterControl.Location = new Point(ChildMargin, ChildMargin);
            m_AlarmsFilterControl.Anchor = AnchorStyles.Top | AnchorStyles.Left;

            int detailsTop = m_AlarmsFilterControl.Bottom + ChildMargin;
            foreach (Control details in new Control[] { m_AlarmPropertiesControl, m_EventPropertiesControl })
            {
                details.Location = new Point(ChildMargin, detailsTop);
                details.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
                details.Visible = false;
            }

            Controls.Add(m_AlarmsFilterControl);
            Controls.Add(m_AlarmPropertiesControl);
            Controls.Add(m_EventPropertiesControl);
        }

        public eSelectedEventType SelectedEventType { get; set; } = eSelectedEventType.None;

        public AlarmTypesFilterControl AlarmsFilterControl
        {
            get { return m_AlarmsFilterControl; }
        }

        public AlarmPropertiesControl AlarmPropertiesControl
        {
            get { return m_AlarmPropertiesControl; }
        }

        public EventPropertiesControl EventPropertiesControl
        {
            get { return m_EventPropertiesControl; }
        }

        public bool IsOptionsPanelVisible()
        {
            return Height >= m_AlarmsFilterControl.Bottom + ChildMargin;
        }
    }
}
