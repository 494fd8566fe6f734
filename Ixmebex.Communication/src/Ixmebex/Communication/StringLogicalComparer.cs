/*
 * Compares two strings the way a person orders names: runs of digits compare by their numeric
 * value and other characters compare case-insensitively, so "2" sorts before "10" and "COM9"
 * before "COM10". NumericComparer uses it to order serial port numbers.
 */
namespace Ixmebex.Communication
{
    using System;

    public static class StringLogicalComparer
    {
        public static int Compare(string s1, string s2)
        {
            if (s1 == null || s2 == null)
            {
                return (s1 == null ? 0 : 1) - (s2 == null ? 0 : 1);
            }
            int i1 = 0;
            int i2 = 0;
            while (i1 < s1.Length && i2 < s2.Length)
            {
                if (Char.IsDigit(s1[i1]) && Char.IsDigit(s2[i2]))
                {
                    int e1 = i1;
                    int e2 = i2;
                    while (e1 < s1.Length && Char.IsDigit(s1[e1])) e1++;
                    while (e2 < s2.Length && Char.IsDigit(s2[e2])) e2++;
                    string n1 = s1.Substring(i1, e1 - i1).TrimStart('0');
                    string n2 = s2.Substring(i2, e2 - i2).TrimStart('0');
                    // Without leading zeros the longer run is the larger number; equal lengths
                    // compare digit by digit.
                    int nResult = n1.Length != n2.Length ? n1.Length.CompareTo(n2.Length) : String.CompareOrdinal(n1, n2);
                    if (nResult != 0)
                    {
                        return nResult;
                    }
                    i1 = e1;
                    i2 = e2;
                }
                else
                {
                    int nResult = Char.ToUpperInvariant(s1[i1]).CompareTo(Char.ToUpperInvariant(s2[i2]));
                    if (nResult != 0)
                    {
                        return nResult;
                    }
                    i1++;
                    i2++;
                }
            }
            return (s1.Length - i1).CompareTo(s2.Length - i2);
        }
    }
}
