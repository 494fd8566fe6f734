/*
 * Builds one record for the object-based parser: codes go into the current field, and EndField
 * moves that field into the record. Clear must run before each line because both buffers are
 * reused.
 */
using System.Collections.Generic;
using System.Text;

namespace SimpleCsvReader
{
    internal class LineBuilder
    {
        private const int EOL = -2;

        private readonly List<string> currentRecord = new List<string>(100);
        private readonly StringBuilder currentField = new StringBuilder(100);

        public void Clear()
        {
            currentField.Clear();
            currentRecord.Clear();
        }

        public void Append(int c)
        {
            // EOL only arrives here from QuotedFieldState, because other states close the field
            // first; it is stored as the environment's new-line string.
            if (c == EOL)
            {
                currentField.AppendLine();
            }
            else
            {
                currentField.Append((char)c);
            }
        }

        public void EndField()
        {
            var field = currentField.ToString();
            currentRecord.Add(field);
            currentField.Clear();
        }

        public string[] EndLine()
        {
            return (currentRecord.Count == 0 && currentField.Length == 0) 
                ? new string[0] 
                : currentRecord.ToArray();
        }
    }
}
