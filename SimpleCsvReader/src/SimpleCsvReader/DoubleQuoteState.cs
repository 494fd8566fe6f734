/*
 * Runs after a quote inside a quoted field. A second quote adds one literal quote and resumes the
 * field; any code other than a delimiter or a line ending throws.
 */
namespace SimpleCsvReader
{
    internal class DoubleQuoteState : EndFieldStateBase
    {
        protected override void HandleElse(Context context)
        {
            if (context.IsQuote)
            {
                context.AddChar();
                context.ToQuotedFieldState();
            }
            else
            {
                throw new CsvParserException("Illegal character following a quoted field.");
            }
        }
    }
}
