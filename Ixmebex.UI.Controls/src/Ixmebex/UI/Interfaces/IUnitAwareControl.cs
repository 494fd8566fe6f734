/*
 * Defines the contract for controls whose value is tracked against the last value a unit reported.
 * Such a control is told apart from its peers through a shared UACDataContext and announces each
 * change through UACChangeEvent, with a ChangeType2 saying whether the value was reset or newly
 * entered. ProteusCombo is one such control: it fires Reset when undone and NewValue after key
 * input or validation. UserModified marks an entered value not yet sent to the unit, and
 * UndoModification returns the control to its baseline.
 */
using System;
using Ixmebex.UI.Helpers;

namespace Ixmebex.UI.Interfaces
{
    /// <summary>
    /// Used in the UnitAwareControl world to specify what has changed on a unit aware control
    /// </summary>
    public enum ChangeType2
    {
        None,
        /// <summary>
        /// ProteusCombo fires this from its undo, carrying the restored text.
        /// </summary>
        Reset,
        /// <summary>
        /// ProteusCombo fires this after key input and in every validation branch, whether or not
        /// the value ended up differing from the baseline.
        /// </summary>
        NewValue,
        EnabledChange,
        HighLevelSetting
    }

    /// <summary>
    /// Delegate definition - a unit aware control can transmit this event to indicate a change in the underlying control.
    /// </summary>
    /// <param name="sender">This is the control that fired the event</param>
    /// <param name="args">Describes the change</param>
    public delegate void UACChangeDelegate2(object sender, UACChangeEventArgs2 args);

    /// <summary>
    /// Interface that defines a unit aware control that participates in the unit aware control model whereby its value is tracked relative to other similar controls
    /// to allow the system to know when, and in what context, a value has changed and how this changed state overrides values sent from units.
    /// </summary>
    public interface IUnitAwareControl2
    {
        /// <summary>
        /// Event that can be triggered by a unit aware control to indicate that a value has changed and how that change has been made (i.e. via an undo or by a new value)
        /// </summary>
        event UACChangeDelegate2 UACChangeEvent;

        /// <summary>
        /// Allows you to access/change the shared instance of the UAC data context where multiple controls are to be tracked in the UAC world
        /// </summary>
        UACDataContext UACDataContext
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets whether the control fires an event each time its value has changed or only when its bfeing validated/undone (as opposed to polled changes from the unit)
        /// </summary>
        bool OnlyFireUACChangeEventOnValidateOrUndo
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/sets whether the control adjusts its appearance to indicate that it is in a 'user modified' mode.  This means its current value is different from its last known value.
        /// </summary>
        bool HighlightOnUserModified
        {
            get;
            set;
        }

        /// <summary>
        /// This indicates whether its value has been changed by a user input and this change has not been sent to the unit yet.
        /// Setting this property is typically only called from within the control specific subclass
        /// </summary>
        bool UserModified
        {
            // ProteusCombo writes this on the control itself for programmatic sets, but writes
            // UACDataContext.UserModified directly when validating user input.
            get;
            set;
        }

        /// <summary>
        /// Called when the user decides to undo a modification of the control value 
        /// </summary>
        void UndoModification();

        /// <summary>
        /// Called to fire a Unit aware controls event for the management system to identfy that a value has been changed.
        /// </summary>
        void FireUACChangeEvent(object sender, UACChangeEventArgs2 args);

        /// <summary>
        /// Gets/Sets whether a control allows user interaction or not
        /// </summary>
        bool IsEnabled
        {
            // ProteusCombo's override sets both its inner combo box and the base control, and
            // reads the inner combo box back.
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets whether a control allows user interaction or not. This is the same as IsEnabled so should not be required.
        /// </summary>
        bool IsReadOnly
        {
            get;
            set;
        }
    }
}
