/*
 * Shows one logged system event in the alarms viewer's side panel: its date and time, event type,
 * event number and message. PopulateDetails takes the event with the time it was logged against;
 * an item that is not an event clears the details.
 */
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Ixmebex.EventModel;
using Ixmebex.Observations;

namespace Ixmebex.UITools
{
    public class EventPropertiesControl : UserControl
    {
        private readonly Label m_TitleLabel = new Label();
        private readonly Label m_DateTimeValue = new Label();
        private readonly Label m_TypeValue = new Label();
        private readonly Label m_EventIDValue = new Label();
        private readonly TextBox m_MessageTextBox = new TextBox();

        public EventPropertiesControl()
        {
            Size = new Size(264, 534);

            m_TitleLabel.Text = "Event Properties";
            m_TitleLabel.Font = new Font(Font, FontStyle.Bold);
            m_TitleLabel.SetBounds(0, 0, 264, 20);
            Controls.Add(m_TitleLabel);

            int top = 28;
            foreach (var row in new[] { new { Caption = "Date/Time:", Value = m_DateTimeValue }, new { Caption = "Type:", Value = m_TypeValue }, new { Caption = "Event ID:", Value = m_EventIDValue } })
            {
                Label caption = new Label();
                caption.Text = row.Caption;
                caption.SetBounds(0, top, 80, 20);
                row.Value.SetBounds(84, top, 180, 20);
                Controls.Add(caption);
                Controls.Add(row.Value);
                top += 24;
            }

            Label messageCaption = new Label();
            messageCaption.Text = "Message:";
            messageCaption.SetBounds(0, top, 80, 20);
            Controls.Add(messageCaption);

            m_MessageTextBox.Multiline = true;
            m_MessageTextBox.ReadOnly = true;
            m_MessageTextBox.ScrollBars = ScrollBars.Vertical;
            m_MessageTextBox.SetBounds(0, top + 22, 264, 534 - top - 22);
            m_MessageTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(m_MessageTextBox);
        }

        public void PopulateDetails(ILoggerDataItem ldi)
        {
            IEvent evt = (ldi != null) ? ldi.DataItem as IEvent : null;
            if (evt == null)
            {
                m_DateTimeValue.Text = m_TypeValue.Text = m_EventIDValue.Text = m_MessageTextBox.Text = string.Empty;
                return;
            }

            m_DateTimeValue.Text = ldi.CommonTime.ToString("yyyy' 'MMM' 'dd  HH':'mm':'ss", DateTimeFormatInfo.CurrentInfo);
            m_TypeValue.Text = evt.EventType.ToString();
            m_EventIDValue.Text = (evt.EventID >= 0) ? evt.EventID.ToString(CultureInfo.InvariantCulture) : string.Empty;
            m_MessageTextBox.Text = evt.Message;
        }
    }
}
