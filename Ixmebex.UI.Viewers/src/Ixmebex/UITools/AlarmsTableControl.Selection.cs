/*
 * The alarms table's selection handler, which the designer wires to the grid. With exactly one
 * row selected it reports that row's alarm (and passes on the alarm's state history) or system
 * event; with no single row selected it reports that nothing is selected. Every selection change
 * also reports how many alarm rows are selected.
 */
using Ixmebex.AlarmModel;
using Ixmebex.EventModel;
using XPTable.Models;

namespace Ixmebex.UITools
{
    public partial class AlarmsTableControl
    {
        private void tbAlarms_SelectionChanged(object sender, XPTable.Events.SelectionEventArgs e)
        {
            object tag = (tbAlarms.SelectedItems.Length == 1) ? tbAlarms.SelectedItems[0].Cells[1].Tag : null;

            IAlarm alarm = tag as IAlarm;
            IEvent evt = tag as IEvent;
            if (alarm != null)
            {
                OnAlarmSelected(alarm);
                MakeCallToGetAlarmHistory(alarm);
            }
            else if (evt != null)
            {
                OnEventSelected(evt);
            }
            else
            {
                OnNoItemSelected();
            }

            OnNumberAlarmsSelectedChanged();
        }
    }
}
