/*
 * Exception for malformed quoting, such as end of input inside a quoted field or a stray code
 * after a closing quote. It carries the standard constructors, including the one used for
 * serialization.
 */
using System;
using System.Runtime.Serialization;

namespace SimpleCsvReader
{
    [Serializable]
    public class CsvParserException : Exception
    {
        public CsvParserException()
        {
            
        }

        public CsvParserException(string message) : base(message)
        {
            
        }

        public CsvParserException(string message, Exception inner) : base(message, inner)
        {
            
        }

        protected CsvParserException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            
        }

    }
}
