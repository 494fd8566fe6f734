/*
 * Walks a Windows Forms control tree and acts on every unit-aware control in it: subscribes or
 * unsubscribes a change handler, tells whether any control holds an unapplied user edit, clears
 * the edit flags after the values have been applied, or undoes the edits. A unit-aware control
 * is treated as one unit, so the boxes inside a compound control are not visited separately.
 * Hidden controls count too, so edits on a tab page that is not in front are still seen.
 */
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public static class Helpers
    {
        public static void SubscribeToUnitAwareControlChanges(Control.ControlCollection controls, UnitAwareControlChangeDelegate del)
        {
            foreach (Control ctl in controls)
            {
                IUnitAwareControl uac = ctl as IUnitAwareControl;
                if (uac != null)
                {
                    uac.UnitAwareControlChangeEvent += del;
                }
                else
                {
                    SubscribeToUnitAwareControlChanges(ctl.Controls, del);
                }
            }
        }

        public static void UnSubscribeToUnitAwareControlChanges(Control.ControlCollection controls, UnitAwareControlChangeDelegate del)
        {
            foreach (Control ctl in controls)
            {
                IUnitAwareControl uac = ctl as IUnitAwareControl;
                if (uac != null)
                {
                    uac.UnitAwareControlChangeEvent -= del;
                }
                else
                {
                    UnSubscribeToUnitAwareControlChanges(ctl.Controls, del);
                }
            }
        }

        public static bool HasAtLeastOneUnitAwareControlChanged(Control.ControlCollection controls)
        {
            foreach (Control ctl in controls)
            {
                IUnitAwareControl uac = ctl as IUnitAwareControl;
                if (uac != null ? uac.UserModified : HasAtLeastOneUnitAwareControlChanged(ctl.Controls))
                {
                    return true;
                }
            }
            return false;
        }

        public static void ClearUserModified(Control.ControlCollection controls)
        {
            foreach (Control ctl in controls)
            {
                IUnitAwareControl uac = ctl as IUnitAwareControl;
                if (uac != null)
                {
                    uac.UserModified = false;
                }
                else
                {
                    ClearUserModified(ctl.Controls);
                }
            }
        }

        public static void UndoModifictation_ForChildren(Control.ControlCollection controls)
        {
            foreach (Control ctl in controls)
            {
                IUnitAwareControl uac = ctl as IUnitAwareControl;
                if (uac != null)
                {
                    if (uac.UserModified)
                    {
                        uac.UndoModification();
                    }
                }
                else
                {
                    UndoModifictation_ForChildren(ctl.Controls);
                }
            }
        }
    }
}
