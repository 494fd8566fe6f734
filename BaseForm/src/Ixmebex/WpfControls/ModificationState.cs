/*
 * Whether a table cell holds a value the user has changed but not yet applied (UserModified, drawn
 * highlighted and backed up for undo) or a value that came from the system (Normal). The screens
 * name these two states in many ways; each name below is one of the two states.
 */
namespace Ixmebex.WpfControls
{
    public enum ModificationState
    {
        Normal = 0,
        NotModified = Normal,
        NoModification = Normal,
        NotUserModified = Normal,
        Unmodified = Normal,
        UpToDate = Normal,
        Silent = Normal,
        Remote = Normal,
        External = Normal,
        OTHER = Normal,

        UserModified = 1,
        Modified = UserModified,
        User = UserModified,
        USER = UserModified,
        ValueModified = UserModified,
        Differs = UserModified,
        MODIFIED_CHANGE_NOT_SENT = UserModified,
        UserModifiedNotYetSet = UserModified,
        UserModifiedAndHasBeenSet = UserModified
    }
}
