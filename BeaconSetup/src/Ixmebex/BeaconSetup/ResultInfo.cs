/*
 * Collects failure messages under an optional header and counts as successful only while no
 * message has been added. Summary builds the display text, and the implicit conversion lets a
 * result serve directly as a condition.
 */
using System.Collections.Generic;
using System.Text;

namespace Ixmebex.BeaconSetup
{
    public class ResultInfo
    {
        public List<string> Reasons { get; } = new List<string>(); // Added when a rule fails

        public string Header { get; set; } = "";

        public ResultInfo()
        {
        }

        /// <summary>
        /// Normally used for something larger than a rule
        /// </summary>
        /// <param name="sHeader"></param>
        public ResultInfo(string sHeader)
        {
            Header = sHeader;
        }

        public void AddFailureReason(string reason)
        {
            Reasons.Add(reason);
        }

        public void AddFailureReason(ResultInfo resultInfo)
        {
            // Only the other result's reasons are copied, so its Header is dropped.
            Reasons.AddRange(resultInfo.Reasons);
        }

        public string Summary
        {
            get
            {
                if (Reasons == null)
                {
                    return string.Empty;
                }

                StringBuilder sb = new StringBuilder();
                // A whitespace-only header is left out.
                if (!string.IsNullOrWhiteSpace(Header))
                {
                    sb.Append(Header);
                }

                foreach (string line in Reasons)
                {
                    // Header "Checks" with reasons "A" and "B" gives three lines: "Checks", " -
                    // A", " - B". Without a header the first reason gets no dash, and blank
                    // reasons get a line break but no dash.
                    if (sb.Length > 0)
                    {
                        sb.AppendLine();
                        if (!string.IsNullOrWhiteSpace(line))
                        {
                            sb.Append(" - ");
                        }
                    }
                    sb.Append(line);
                }
                return sb.ToString();
            }
        }

        public bool Success
        {
            // A result that has only a header still counts as successful.
            get { return Reasons.Count == 0; }
        }

        public static implicit operator bool(ResultInfo resultInfo)
        {
            // A null result throws here instead of converting to false.
            return resultInfo.Success;
        }
    }
}
