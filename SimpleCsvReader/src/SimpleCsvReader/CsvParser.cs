/*
 * Public entry point for the object-based parser: a TextReaderWrapper turns the input into codes
 * with each line ending folded to one sentinel, and a Context runs the state machine. Each
 * ReadLine call returns one record.
 */
using System.IO;

namespace SimpleCsvReader
{
    public class CsvParser : ICsvParser
    {
        private const char DefaultDelimiter = ',';
        
        private readonly TextReaderWrapper reader;
        
        private readonly Context context;

        public CsvParser(TextReader reader, char delimiter = DefaultDelimiter)
        {
            this.reader = new TextReaderWrapper(reader);
            context = new Context(delimiter);
        }

        public string[] ReadLine()
        {
            try
            {
                // Any exception, CsvParserException included, reaches the caller unchanged; the
                // next call starts a fresh line from the reader's current position.
                return ReadLineInternal();
            }
            catch
            {
                throw;
            }
        }

        private string[] ReadLineInternal()
        {
            context.ToStartLineState();

            // The first pass always reads a code; after that, a held code is passed to the next
            // state without a new read.
            var readNextChar = true;
            var cc = -1;
            while (!context.IsFinalState)
            {
                if (readNextChar)
                {
                    cc = reader.ReadNextChar();
                }

                readNextChar = context.Handle(cc);
            }

            return context.Result;
        }
    }
}
