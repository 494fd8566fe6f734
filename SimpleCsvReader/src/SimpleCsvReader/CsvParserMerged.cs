/*
 * Runs the same state machine as CsvParser inside one class, so line-ending detection, position
 * counters, field building and states share its fields instead of separate objects. ReadLine
 * resets the state, then reads one code at a time and passes it to Handle until the end-line state
 * is reached. It returns the record, an empty array for a blank line, or null at end of input.
 * Where the object version holds input, Handle calls itself again with the same code. Malformed
 * quoting throws CsvParserException and leaves the reader mid-line.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SimpleCsvReader
{
    public class CsvParserMerged : ICsvParser
    {
        private const char DefaultDelimiter = ',';

        private const int EOF = -1;
        
        private const int EOL = -2;
        
        private const int Quote = 34;
        
        private const int Comment = 35;        
        
        /// <summary>
        /// Stored as an int so it compares directly with currentChar.
        /// </summary>
        private int delimiter;

        /// <summary>
        /// The last code read, or EOL after any line ending; Handle and every Is* property read it.
        /// </summary>
        private int currentChar;

        /// <summary>
        /// A line ending is either of these codes, optionally followed by the other one.
        /// </summary>
        private const int LF = 10;
        private const int CR = 13;

        private readonly TextReader reader;

        /// <summary>
        /// Starts at -1 so that after the first read it is 0, the index of the last code read.
        /// Reads past end of input still advance it.
        /// </summary>
        private int charPosition = -1;
        
        /// <summary>
        /// Line number counted from 1. It advances on every line ending, including one inside a
        /// quoted field.
        /// </summary>
        private int linePosition = 1;

        /// <summary>
        /// Codes read on the current line, set back to 0 after each line ending.
        /// </summary>
        private int columnPosition = 0;

        private State currentState;

        /// <summary>
        /// Both buffers are reused across calls, so ToStartLineState must clear them before each
        /// line.
        /// </summary>
        private readonly List<string> currentRecord = new List<string>(100);
        private readonly StringBuilder currentField = new StringBuilder(100);

        private string[] result;

        public CsvParserMerged(TextReader reader, char delimiter = DefaultDelimiter)
        {
            this.reader = reader;
            this.delimiter = delimiter;
        }
        
        public int CharPosition => charPosition;

        public int LinePosition => linePosition;

        public int ColumnPosition => columnPosition;
        
        /// <summary>
        /// Replaces any line ending, single or paired, with EOL, so the states never see raw
        /// line-break codes.
        /// </summary>
        private void ReadNextChar()
        {
            ReadFromTextReader();

            if (IsLineEnding())
            {
                linePosition++;
                columnPosition = 0;
                currentChar = EOL;
            }
        }

        /// <summary>
        /// Consumes the partner code of a pair, so a two-code ending counts as one line. Example:
        /// 13 followed by 10 becomes one EOL, and linePosition rises by one.
        /// </summary>
        private bool IsLineEnding()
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

        /// <summary>
        /// Peek leaves the next code in place unless it matches, so a lone ending does not swallow
        /// the following character.
        /// </summary>
        private void ReadNextMatchingChar(int c)
        {
            if (reader.Peek() == c)
            {
                ReadFromTextReader();
            }
        }

        /// <summary>
        /// Every read advances both counters, including the read of a paired partner and reads past
        /// end of input.
        /// </summary>
        private void ReadFromTextReader()
        {
            currentChar = reader.Read();
            charPosition++;
            columnPosition++;
        }

        private void Clear()
        {
            currentField.Clear();
            currentRecord.Clear();
        }

        private void AppendChar()
        {
            currentField.Append((char)currentChar);
        }

        /// <summary>
        /// A line ending inside a quoted field is stored as the environment's new-line string, not
        /// as the codes that were read.
        /// </summary>
        private void AppendNewLine()
        {
            currentField.AppendLine();
        }
        
        /// <summary>
        /// Adds the field even when it is empty; this is how ',,' yields three empty fields.
        /// </summary>
        private void EndField()
        {
            var field = currentField.ToString();
            currentRecord.Add(field);
            currentField.Clear();
        }

        /// <summary>
        /// Only a blank line reaches this with no fields and gives an empty array, because every
        /// other path calls EndField first.
        /// </summary>
        private string[] EndLine()
        {
            return (currentRecord.Count == 0 && currentField.Length == 0) 
                ? new string[0] 
                : currentRecord.ToArray();
        }

        /// <summary>
        /// With noData the result is null, which tells the caller no input is left.
        /// </summary>
        private void ToEndLineState(bool noData = false)
        {
            currentState = State.EndLine;
            result = noData ? null : EndLine();
        }

        private void ToStartLineState()
        {
            currentState = State.StartLine;
            Clear();
            result = null;
        }

        /// <summary>
        /// Handles currentChar in the current state. A state that passes the same code on calls
        /// Handle again instead of reading a new code.
        /// </summary>
        private void Handle()
        {
            switch (currentState)
            {
                case State.StartLine:
                    if (IsEndOfFile)
                    {
                        ToEndLineState(noData: true);
                        return;
                    }

                    if (IsEndOfLine)
                    {
                        ToEndLineState();
                        return;
                    }

                    // '#' marks a comment only as the very first code of a line; anywhere else it
                    // is ordinary data.
                    if (IsComment)
                    {
                        currentState = State.Comment;
                        return;
                    }

                    // Handles the same code again as the first code of a field.
                    currentState = State.StartField;
                    Handle();
                    break;
                
                case State.EndLine:
                    break;
                
                case State.Comment:
                    // Codes up to the line ending are dropped, and the loop continues with the
                    // next line within the same ReadLine call.
                    if (IsEndOfFile)
                    {
                        ToEndLineState(noData: true);
                    }
                    else if (IsEndOfLine)
                    {
                        ToStartLineState();
                    }

                    break;
                
                case State.StartField:
                    if (IsEndOfFile || IsEndOfLine)
                    {
                        EndField();
                        ToEndLineState();
                        return;
                    }

                    // The opening quote is consumed, not stored.
                    if (IsQuote)
                    {
                        currentState = State.QuotedField;
                        return;
                    }

                    // Handles the code again in RegularField, so a delimiter here closes an empty
                    // field there.
                    currentState = State.RegularField;
                    Handle();
                    break;
                
                case State.QuotedField:
                    if (IsEndOfFile)
                    {
                        throw new CsvParserException("Unexpected end of file inside quoted field.");
                    }

                    // Line endings stay in the field, so one record can span several lines.
                    if (IsEndOfLine)
                    {
                        AppendNewLine();
                        break;
                    }
                    
                    // A quote may close the field or begin an escaped pair; DoubleQuote decides on
                    // the next code.
                    if(IsQuote)
                    {
                        currentState = State.DoubleQuote;
                    }
                    else
                    {
                        AppendChar();
                    }

                    break;
                
                case State.RegularField:
                    if (IsEndOfFile || IsEndOfLine)
                    {
                        EndField();
                        ToEndLineState();
                    }
                    else if (IsDelimiter)
                    {
                        EndField();
                        currentState = State.StartField;
                    }
                    else
                    {
                        AppendChar();
                    }

                    break;
                
                // Example: for "b""c" followed by a line ending, the second quote appends one
                // quote and returns to QuotedField, and the final quote followed by the line
                // ending closes the field as b"c.
                case State.DoubleQuote:
                    if (IsEndOfFile || IsEndOfLine)
                    {
                        EndField();
                        ToEndLineState();
                    }
                    else if (IsDelimiter)
                    {
                        EndField();
                        currentState = State.StartField;
                    }
                    else if(IsQuote)
                    {
                        AppendChar();
                        currentState = State.QuotedField;
                    }
                    else
                    {
                        throw new CsvParserException("Illegal character following a quoted field.");
                    }
                    break;
            }
        }

        private bool IsEndOfFile => currentChar == EOF;

        private bool IsEndOfLine => currentChar == EOL;
        
        private bool IsQuote => currentChar == Quote;

        private bool IsComment => currentChar == Comment;

        private bool IsDelimiter => currentChar == delimiter;

        /// <summary>
        /// Returns a record, an empty array for a blank line, or null once input is exhausted;
        /// later calls keep returning null.
        /// </summary>
        public string[] ReadLine()
        {
            return ReadLineInternal();
        }

        private enum State
        {
            StartLine,
            EndLine,
            Comment,
            StartField,
            QuotedField,
            RegularField,
            DoubleQuote
        }

        /// <summary>
        /// Each call starts a fresh line and returns when the end-line state is reached; comment
        /// lines are skipped within the same call.
        /// </summary>
        private string[] ReadLineInternal()
        {
            ToStartLineState();
            while (currentState != State.EndLine)
            {
                ReadNextChar();
                Handle();
            }
            
            return result;
        }
    }
}
