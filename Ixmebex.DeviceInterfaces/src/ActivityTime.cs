/*
 * Builds a fixed table of activity time choices once, each pairing a sequential index with display
 * text. The static constructor fills it before any helper call; GetActivityTimes hands out a copy
 * typed as objects, and GetActivityTimeFromIndex maps a stored index back to its entry.
 */
using System.Collections.Generic;
using System.Linq;

public static class ActivityTimeHelper
{
    private static readonly List<ActivityTime> ActivityTimeList;

    static ActivityTimeHelper()
    {
        int nIndex = 0;

        ActivityTimeList = new List<ActivityTime>();

        #region for SPS
        ActivityTimeList.Add(new ActivityTime(nIndex++, " 2 secs"));
        ActivityTimeList.Add(new ActivityTime(nIndex++, "30 secs"));
        ActivityTimeList.Add(new ActivityTime(nIndex++, " 1 mins"));
        ActivityTimeList.Add(new ActivityTime(nIndex++, " 4 mins"));
        ActivityTimeList.Add(new ActivityTime(nIndex++, " 8 mins"));
        ActivityTimeList.Add(new ActivityTime(nIndex++, "16 mins"));
        ActivityTimeList.Add(new ActivityTime(nIndex++, " 1 hrs"));
        ActivityTimeList.Add(new ActivityTime(nIndex++, " 4 hrs"));
        ActivityTimeList.Add(new ActivityTime(nIndex++, "16 hrs"));
        ActivityTimeList.Add(new ActivityTime(nIndex++, " 2 days"));
        ActivityTimeList.Add(new ActivityTime(nIndex++, " 4 days"));
        ActivityTimeList.Add(new ActivityTime(nIndex++, " 8 days"));
        ActivityTimeList.Add(new ActivityTime(nIndex++, "16 days"));
        ActivityTimeList.Add(new ActivityTime(nIndex++, "32 days"));
        // nIndex is not incremented here, so this last entry takes index 14, after the fourteen
        // timed entries 0 to 13.
        ActivityTimeList.Add(new ActivityTime(nIndex, "Always On "));
        #endregion
    }

    public static List<object> GetActivityTimes()
    {
        // A new list is built on each call, so callers can change it without altering the static
        // table, though the entries themselves are shared.
        return ActivityTimeList.Cast<object>().ToList<object>();
    }

    public static ActivityTime GetActivityTimeFromIndex(int nIndex)
    {
        // Returns null when no entry has that index, e.g. 15 or -1, because List.Find yields the
        // default for a reference type.
        return ActivityTimeList.Find(at => at.ActivityIndex == nIndex);
    }
}

public partial class ActivityTime
{
    public ActivityTime(int nActivityIndex, string sDescription)
    {
        ActivityIndex = nActivityIndex;
        Description = string.Copy(sDescription);
    }

    public int ActivityIndex { get; private set; }
    private string Description { get; set; }

    public override string ToString()
    {
        return Description;
    }

}
