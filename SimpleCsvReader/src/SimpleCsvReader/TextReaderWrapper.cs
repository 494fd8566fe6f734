/*
 * Reads codes from a TextReader, replaces each line ending with a sentinel, and tracks character,
 * line and column positions. A line ending is one of two codes, optionally followed by the other,
 * so a pair is read as a single ending. Peek ensures that only the matching partner is consumed.
 * End of input passes through as the reader's -1.
 */
using System.IO;

namespace SimpleCsvReader
{
    internal class TextReaderWrapper
    {
        private const int CR = 10;
        
        private const int LF = 13;

        private const int EOL = -2;
        
        private readonly TextReader textReader;

        /// <summary>
        /// Starts at -1 so it holds the index of the last code read; reads past end of input also
        /// advance it.
        /// </summary>
        private int charPosition;

        /// <summary>
        /// Counted from 1 and advanced on every line ending, including one inside a quoted field.
        /// </summary>
        private int linePosition;

        private int columnPosition;

        public int CharPosition => charPosition;

        public int LinePosition => linePosition;

        public int ColumnPosition => columnPosition;

        public TextReaderWrapper(TextReader textReader)
        {
            this.textReader = textReader;
            charPosition = -1;
            columnPosition = 0;
            linePosition = 1;
        }

        public int ReadNextChar()
        {
            var ch = ReadFromTextReader();

            if (IsEndLine(ch))
            {
                linePosition++;
                columnPosition = 0;
                return EOL;
            }

            return ch;
        }

        private bool IsEndLine(int currentChar)
        {
            if (currentChar == LF)
            {
                ReadNextMatchingChar(CR);
                return true;
            }
            
            if (currentChar == CR)
            {
                ReadNextMatchingChar(LF);
                return true;
            }

            return false;
        }

        private void ReadNextMatchingChar(int c)
        {
            if (textReader.Peek() == c)
            {
                ReadFromTextReader();
            }
        }

        private int ReadFromTextReader()
        {
            var ch = textReader.Read();
            charPosition++;
            columnPosition++;
            return ch;
        }
    }
}
