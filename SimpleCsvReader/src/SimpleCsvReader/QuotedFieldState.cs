/*
 * Collects the inside of a quoted field, line endings included, because LineBuilder stores them as
 * new lines. A quote moves to DoubleQuoteState, and end of input throws.
 */
namespace SimpleCsvReader
{
    internal class QuotedFieldState : StateBase
    {
        public override void Handle(Context context)
        {
            if (context.IsEndOfFile)
            {
                throw new CsvParserException("Unexpected end of file inside quoted field.");
            }
            
            if(context.IsQuote)
            {
                context.ToDoubleQuoteFieldState();
            }
            else
            {
                context.AddChar();
            }
        }
    }
}
