/*
 * Formats a second count as days, hours and minutes after rounding to whole minutes, and falls
 * back to whole seconds when that rounding leaves no nonzero part.
 */
namespace Ixmebex.UIControls
{
    public class HMSHelper
    {
        public double TotalSeconds { get; set; }

        public HMSHelper(double seconds)
        {
            TotalSeconds = seconds;
        }

        public override string ToString()
        {
            // Math.Round rounds midpoints to even, so 90 s (1.5) becomes 2 minutes but 150 s (2.5)
            // also becomes 2.
            var totalMins = (int)System.Math.Round(TotalSeconds / 60.0);

            int days = totalMins / (24 * 60);
            // Example: 1500 minutes gives 1 day, 1 hour and 0 minutes.
            int hours = (totalMins - days * 24 * 60) / 60;
            int mins = (totalMins - days * 24 * 60 - hours * 60);

            string s = string.Empty;
            if (days > 0)
                s += days.ToString() + " day";
                        
            if (s.Length > 0)
                s += " ";

            if (hours > 0)
                s += hours.ToString() + " hrs";

            if (s.Length > 0)
                s += " ";

            if (mins > 0)
                s += mins.ToString() + " mins";
                       
            // Only reached when every part is zero, such as under about 30 s; the cast truncates,
            // so 29.7 shows "29 secs".
            if (s.Length == 0)
                s += ((int)TotalSeconds).ToString() + " secs";

            return s;
        }
    }
}
