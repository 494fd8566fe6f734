/*
 * The activity time codes as integer constants, one for each entry of the ActivityTimeHelper table
 * in the same order, so a stored ActivityTime index can be compared and switched on by name.
 * CONTINUOUS is the "Always On" entry after the fourteen timed ones.
 */
public partial class ActivityTime
{
    public const int WAKEUP = 0;
    public const int THIRTY_SECONDS = 1;
    public const int ONE_MINUTE = 2;
    public const int FOUR_MINUTES = 3;
    public const int EIGHT_MINUTES = 4;
    public const int SIXTEEN_MINUTES = 5;
    public const int ONE_HOUR = 6;
    public const int FOUR_HOURS = 7;
    public const int SIXTEEN_HOURS = 8;
    public const int TWO_DAYS = 9;
    public const int FOUR_DAYS = 10;
    public const int EIGHT_DAYS = 11;
    public const int SIXTEEN_DAYS = 12;
    public const int THIRTY_TWO_DAYS = 13;
    public const int CONTINUOUS = 14;
}
