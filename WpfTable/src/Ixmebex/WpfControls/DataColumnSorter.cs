/*
 * Compares two table rows by the text or value of one cell, as an IComparer used for sorting rows.
 * The constructor fixes the column index, the direction and a SortContentAs mode. Compare reads
 * each row's cell through GetData, applies the parsing rule for that mode, and negates the result
 * for descending order. Private helpers split values into prefix, number and suffix with static
 * compiled regexes shared by all instances. Parse failures are logged through WindowsEvent.Log and
 * leave the pair comparing as equal.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Ixmebex.Helpers;

namespace Ixmebex.WpfControls
{
    /// <SUMMARY>
    /// This Sorter class supports alphanumeric fields.  
    /// </SUMMARY>
    public class DataColumnSorter : IComparer<DataRowState>
    {

        /// <summary>
        /// Used only for text with no digit. It splits at the last run of whitespace, so "Com Port
        /// Main" gives "Com Port" and "Main".
        /// </summary>
        private static Regex s_TwoAlphasRegex = new Regex("([^0-9.]*)\\s+([^0-9.]*)", RegexOptions.Compiled);
        /// <summary>
        /// Last fallback for text with no digit and no whitespace. Because it can match empty, it
        /// always yields a match, and the prefix becomes the text before any dot, such as "abc" for
        /// "abc".
        /// </summary>
        private static Regex s_OneAlphaRegex = new Regex("([^0-9.]*)", RegexOptions.Compiled);

        /// <summary>
        /// Captures non-digit, non-dot text, the first digit run, then the following non-digit,
        /// non-dot text: "Port 12a" gives "Port ", "12" and "a".
        /// </summary>
        private static Regex s_NumberRegex = new Regex("([^0-9.]*)([0-9]+)([^0-9.]*)", RegexOptions.Compiled);
        /// <summary>
        /// Captures the first digit run with an optional dot and the digits after it: "v 3.25 kg"
        /// gives "3.25".
        /// </summary>
        private static Regex s_NumericOnlyRegex = new Regex("[^0-9.]*([0-9]+\\.?[0-9]*)[^0-9.]*", RegexOptions.Compiled);
        /// <summary>
        /// Same pattern as s_NumberRegex, used by the port-format split.
        /// </summary>
        private static Regex s_CommPortRegex = new Regex("([^0-9.]*)([0-9]+)([^0-9.]*)", RegexOptions.Compiled);
        /// <summary>
        /// Mode fixed at construction; it selects the switch branch in Compare.
        /// </summary>
        private SortContentAs m_SortContentAs;

        public DataColumnSorter(int columnIndex, SortDirection sortDirection, SortContentAs sortContentAs)
        {
            m_ColumnIndex = columnIndex;
            m_SortDirection = sortDirection;
            m_SortContentAs = sortContentAs;
        }

        /// <summary>
        /// Index into each row's DataCells, set once by the constructor.
        /// </summary>
        int m_ColumnIndex = -1;
        SortDirection m_SortDirection = SortDirection.Ascending;

        public int Compare(DataRowState rowA, DataRowState rowB)
        {
            // Both values go through ToString, so the text modes compare the cells' display text;
            // only the Double mode reads the raw object.
            string valueA = rowA.DataCells[m_ColumnIndex].GetData().ToString();
            string valueB = rowB.DataCells[m_ColumnIndex].GetData().ToString();

            // Stays 0, meaning equal, whenever a branch fails to parse or throws.
            int compareValue = 0;

            switch (m_SortContentAs)
            {
                // Any SortContentAs value without its own case lands here and is compared as a
                // date. Parsing first tries the invariant culture, with unmarked times read as
                // UTC. Only if either value fails are both retried with the current culture, so
                // the two values of a pair always use the same rules.
                case SortContentAs.DateTime:
                default:
                    {
                        DateTime dateTimeA = DateTime.MinValue;
                        DateTime dateTimeB = DateTime.MinValue;
                        bool succeededA = DateTime.TryParse(valueA, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal, out dateTimeA);
                        bool succeededB = DateTime.TryParse(valueB, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal, out dateTimeB);
                        if (succeededA && succeededB)
                        {
                            compareValue = DateTime.Compare(dateTimeA, dateTimeB);
                        }
                        else
                        {
                            succeededA = DateTime.TryParse(valueA, System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out dateTimeA);
                            succeededB = DateTime.TryParse(valueB, System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out dateTimeB);
                            if (succeededA && succeededB)
                            {
                                compareValue = DateTime.Compare(dateTimeA, dateTimeB);
                            }
                            else
                            {
                                // If either value still fails, the pair stays equal, so dates and
                                // non-dates get no defined order between them.
                                WindowsEvent.Log("Failed to parse datetime");
                            }
                        }
                    }
                    break;
                case SortContentAs.AlphaNumeric:
                    try
                    {
                        string firstDataString = valueA;
                        string secondDataString = valueB;
                        int nFirstNumber = -1;
                        string sFirstPrefix = string.Empty;
                        string sFirstSuffix = string.Empty;
                        int nSecondNumber = -1;
                        string sSecondPrefix = string.Empty;
                        string sSecondSuffix = string.Empty;

                        ExtractAlphaNumberAlphaFromString(firstDataString, out sFirstPrefix, out nFirstNumber, out sFirstSuffix);
                        ExtractAlphaNumberAlphaFromString(secondDataString, out sSecondPrefix, out nSecondNumber, out sSecondSuffix);
                        // Rows with no prefix sort before rows with one, so "12" comes before
                        // "A1". Two non-empty prefixes compare case-insensitively.
                        if (string.IsNullOrEmpty(sFirstPrefix) && !string.IsNullOrEmpty(sSecondPrefix))
                        {
                            compareValue = -1;
                        }
                        else if (!string.IsNullOrEmpty(sFirstPrefix) && string.IsNullOrEmpty(sSecondPrefix))
                        {
                            compareValue = 1;
                        }
                        else if (string.IsNullOrEmpty(sFirstPrefix) && string.IsNullOrEmpty(sSecondPrefix))
                        {
                            compareValue = 0;
                        }
                        else
                        {
                            compareValue = string.Compare(sFirstPrefix, sSecondPrefix, true);
                        }

                        // Equal prefixes fall through to the number, then the suffix: "A2" comes
                        // before "A10" because 2 < 10, and "A2b" after "A2a". Text without digits
                        // carries number -1, so "A" sorts before "A1".
                        if (compareValue == 0)
                        {
                            if (nFirstNumber < nSecondNumber)
                            {
                                compareValue = -1;
                            }
                            else if (nFirstNumber > nSecondNumber)
                            {
                                compareValue = 1;
                            }
                            else
                            {
                                compareValue = string.Compare(sFirstSuffix, sSecondSuffix, true);
                            }
                        }
                    }
                    catch (Exception comparingData)
                    {
                        WindowsEvent.Log(comparingData);
                    }

                    break;
                case SortContentAs.AlphaOnly:
                    // Only leading and trailing digits are removed, so "12abc34" becomes "abc"
                    // while digits in the middle remain; the comparison is culture-sensitive and
                    // case-sensitive.
                    char[] charsToTrim = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };
                    valueA = valueA.TrimStart(charsToTrim);
                    valueB = valueB.TrimStart(charsToTrim);
                    valueA = valueA.TrimEnd(charsToTrim);
                    valueB = valueB.TrimEnd(charsToTrim);
                    compareValue = string.Compare(valueA, valueB);
                    break;
                case SortContentAs.NumericOnly:
                    {
                        // Reduces each value to its first number, such as "3.25" from "v 3.25 kg".
                        // Text without digits becomes empty, fails to parse and leaves the pair
                        // equal. TryParse reads the extracted number by invariant culture
                        // rules, with a dot as the decimal separator.
                        valueA = ExtractNumberFromString(valueA);
                        valueB = ExtractNumberFromString(valueB);
                        double valueDoubleA = 0;
                        double valueDoubleB = 0;
                        bool successA = double.TryParse(valueA, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out valueDoubleA);
                        bool successB = double.TryParse(valueB, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out valueDoubleB);
                        if (successA && successB)
                        {
                            compareValue = valueDoubleA < valueDoubleB ? -1 : valueDoubleA == valueDoubleB ? 0 : 1;
                        }
                        else
                        {
                            WindowsEvent.Log("Double.TryParse failed " + valueA + " " + valueB);
                        }
                    }
                    break;
                case SortContentAs.Double:
                    try
                    {
                        // Unboxes the raw cell data, so it must be a boxed double. Any other type
                        // throws InvalidCastException, which is logged and leaves the pair equal.
                        double valueDoubleA = (double)(rowA.DataCells[m_ColumnIndex].GetData());
                        double valueDoubleB = (double)(rowB.DataCells[m_ColumnIndex].GetData());
                        compareValue = valueDoubleA < valueDoubleB ? -1 : valueDoubleA == valueDoubleB ? 0 : 1;
                    }
                    catch (Exception uiUpdateComparingData)
                    {
                        WindowsEvent.Log(uiUpdateComparingData, "SortContentAs.Double failed - data failed to cast to a Double");
                    }
                    break;
                case SortContentAs.CommPortFormat:
                    try
                    {
                        int nFirstNumber = 0;
                        int nSecondNumber = 0;
                        string sFirstPrefix = string.Empty;
                        string sSecondPrefix = string.Empty;
                        string sFirstSuffix = string.Empty;
                        string sSecondSuffix = string.Empty;

                        // A value with no digit run, or one too long for Int32, keeps number -1.
                        ExtractPortNumberFromString(valueA, out sFirstPrefix, out nFirstNumber, out sFirstSuffix);
                        ExtractPortNumberFromString(valueB, out sSecondPrefix, out nSecondNumber, out sSecondSuffix);
                        if (nFirstNumber == -1 || nSecondNumber == -1)
                        {
                            // Fields without a port number compare as equal.
                            compareValue = 0;
                            break;
                        }

                        compareValue = string.Compare(sFirstPrefix, sSecondPrefix, true);

                        // With equal prefixes the port number decides, then the suffix
                        // case-insensitively: "COM3" comes before "COM10".
                        if (compareValue == 0)
                        {
                            if (nFirstNumber == nSecondNumber)
                            {
                                compareValue = string.Compare(sFirstSuffix, sSecondSuffix, true);
                            }
                            else if (nFirstNumber < nSecondNumber)
                            {
                                compareValue = -1;
                            }
                            else
                            {
                                compareValue = 1;
                            }
                        }
                    }
                    catch (Exception comparingData)
                    {
                        WindowsEvent.Log(comparingData);
                    }
                    break;
            }

            // Direction is applied once, after the mode, by negation: -1 for ascending becomes 1.
            if (m_SortDirection == SortDirection.Descending)
            {
                compareValue = -compareValue;
            }

            return compareValue;
        }

        /// <summary>
        /// Fills prefix, number and suffix from the first digit pattern. Without any digit it falls
        /// back to splitting at whitespace, then to the text alone. The number stays -1 when there
        /// is no digit or when the digit run overflows Int32, as eleven digits would.
        /// </summary>
        private void ExtractAlphaNumberAlphaFromString(
                                                                        string inputString,
                                                                        out string sPrefix,
                                                                        out int nNumber,
                                                                        out string sSuffix)
        {
            nNumber = -1;
            sPrefix = string.Empty;
            sSuffix = string.Empty;
            try
            {
                MatchCollection matches = s_NumberRegex.Matches(inputString);
                if (matches.Count > 0)
                {
                    Match match = matches[0];
                    if (match.Success)
                    {
                        GroupCollection groups = match.Groups;
                        if (groups.Count > 1)
                        {
                            Group firstGroup = groups[1];
                            sPrefix = firstGroup.ToString();
                            string sValue = groups[2].ToString();
                            Int32 nValue = -1;
                            if (Int32.TryParse(sValue, out nValue))
                            {
                                nNumber = nValue;
                            }

                            if (groups.Count == 4)
                            {
                                Group thirdGroup = groups[3];
                                sSuffix = thirdGroup.ToString();
                            }
                        }
                    }
                }
                else
                {
                    nNumber = -1;
                    matches = s_TwoAlphasRegex.Matches(inputString);
                    if (matches.Count > 0)
                    {
                        Match match = matches[0];
                        if (match.Success)
                        {
                            GroupCollection groups = match.Groups;
                            if (groups.Count > 1)
                            {
                                Group firstGroup = groups[1];
                                sPrefix = firstGroup.ToString();

                                if (groups.Count == 3)
                                {
                                    Group secondGroup = groups[2];
                                    sSuffix = secondGroup.ToString();
                                }
                            }
                        }
                    }
                    else
                    {
                        matches = s_OneAlphaRegex.Matches(inputString);
                        if (matches.Count > 0)
                        {
                            Match match = matches[0];
                            if (match.Success)
                            {
                                GroupCollection groups = match.Groups;
                                if (groups.Count > 1)
                                {
                                    Group firstGroup = groups[1];
                                    sPrefix = firstGroup.ToString();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception comparingData)
            {
                WindowsEvent.Log(comparingData);
            }
        }

        /// <summary>
        /// Same split as the first branch of ExtractAlphaNumberAlphaFromString, with no fallbacks.
        /// Text without digits leaves number -1 and an empty prefix and suffix, which Compare
        /// treats as equal to anything.
        /// </summary>
        private void ExtractPortNumberFromString(
                                                                        String inputString,
                                                                        out string sPrefix,
                                                                        out int nPortNumber,
                                                                        out string sSuffix)
        {
            nPortNumber = -1;
            sPrefix = string.Empty;
            sSuffix = string.Empty;
            try
            {
                MatchCollection matches = s_CommPortRegex.Matches(inputString);
                if (matches.Count > 0)
                {
                    Match match = matches[0];
                    if (match.Success)
                    {
                        GroupCollection groups = match.Groups;
                        if (groups.Count > 1)
                        {
                            Group firstGroup = groups[1];
                            sPrefix = firstGroup.ToString();
                            string value = groups[2].ToString();
                            Int32 outValue = -1;
                            if (Int32.TryParse(value, out outValue))
                            {
                                nPortNumber = outValue;
                            }

                            if (groups.Count == 4)
                            {
                                Group thirdGroup = groups[3];
                                sSuffix = thirdGroup.ToString();
                            }
                        }
                    }
                }
            }
            catch (Exception comparingData)
            {
                WindowsEvent.Log(comparingData);
            }
        }

        /// <summary>
        /// Public and static, so it needs no sorter instance. It returns the first number in the
        /// text, or an empty string when there is none.
        /// </summary>
        public static string ExtractNumberFromString(string inputString)
        {
            String returnValue = "";
            MatchCollection matches = s_NumericOnlyRegex.Matches(inputString);
            if (matches.Count > 0)
            {
                Match match = matches[0];
                if (match.Success)
                {
                    GroupCollection groups = match.Groups;
                    if (groups.Count > 1)
                    {
                        Group firstGroup = groups[1];
                        returnValue = firstGroup.ToString();
                    }
                }
            }
            return returnValue;
        }
    }
}
