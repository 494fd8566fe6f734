/*
 * Holds the shared state of the object-based CSV state machine: the current input code, the active
 * state object, the record being built, and a flag that tells the caller whether the code was
 * used. Each state reads the code through the Is* properties, builds fields through AddChar and
 * EndField, and switches state through the To* methods. CsvParser passes one code per Handle call,
 * stops once the end-line state is reached, and then reads Result.
 */
namespace SimpleCsvReader
{
    internal class Context
    {
        /// <summary>
        /// TextReaderWrapper returns these sentinels in place of real characters: -1 for end of
        /// input, as TextReader.Read gives it, and -2 for any line ending.
        /// </summary>
        private const int EOF = -1;
        private const int EOL = -2;
        /// <summary>
        /// Codes of the double quote and of the '#' comment marker, compared with the int code read
        /// from input.
        /// </summary>
        private const int Quote = 34;
        private const int Comment = 35;

        /// <summary>
        /// Stored as an int so it compares directly with currentChar. Only RegularFieldState and
        /// DoubleQuoteState test it, through EndFieldStateBase.
        /// </summary>
        private readonly int delimiter;

        private StateBase currentState;
        private int currentChar;

        private string[] result;

        /// <summary>
        /// Set by a state that wants the same code passed to the next state. Handle clears it
        /// first, so it holds for one code only.
        /// </summary>
        private bool holdInput;

        /// <summary>
        /// The states hold no fields, so one shared instance of each serves every line.
        /// </summary>
        private readonly StartLineState startLineState = new StartLineState();
        private readonly EndLineState endLineState = new EndLineState();
        private readonly CommentState commentState = new CommentState();
        private readonly StartFieldState startFieldState = new StartFieldState();
        private readonly QuotedFieldState quotedFieldState = new QuotedFieldState();
        private readonly RegularFieldState regularFieldState = new RegularFieldState();
        private readonly DoubleQuoteState doubleQuoteState = new DoubleQuoteState();

        private readonly LineBuilder lineBuilder = new LineBuilder();

        public string[] Result => result;

        public Context(char delimiter)
        {
            this.delimiter = delimiter;
        }
        
        /// <summary>
        /// This is the only stop condition for CsvParser's loop; every path that finishes a line or
        /// reaches end of input goes through ToEndLineState.
        /// </summary>
        public bool IsFinalState => currentState == endLineState;

        public bool IsEndOfFile => currentChar == EOF;

        public bool IsEndOfLine => currentChar == EOL;

        public bool IsQuote => currentChar == Quote;

        public bool IsComment => currentChar == Comment;

        public bool IsDelimiter => currentChar == delimiter;

        public void AddChar()
        {
            lineBuilder.Append(currentChar);
        }
        
        public void EndField()
        {
            lineBuilder.EndField();
        }

        /// <summary>
        /// Runs at the start of every ReadLine and after each comment line, so fields left from an
        /// earlier line or a failed parse are dropped.
        /// </summary>
        public void ToStartLineState()
        {
            currentState = startLineState;
            lineBuilder.Clear();
            result = null;
        }

        /// <summary>
        /// With noData the result is null, which marks end of input; otherwise it is the builder's
        /// fields, or an empty array for a blank line.
        /// </summary>
        public void ToEndLineState(bool noData = false)
        {
            currentState = endLineState;
            result = noData ? null : lineBuilder.EndLine();
        }

        public void ToCommentState()
        {
            currentState = commentState;
        }

        /// <summary>
        /// When hi is true, Handle reports the code as not consumed, and the caller passes the same
        /// code to the new state.
        /// </summary>
        public void ToStartFieldState(bool hi = false)
        {
            currentState = startFieldState;
            holdInput = hi;
        }

        public void ToQuotedFieldState()
        {
            currentState = quotedFieldState;
        }
        
        public void ToDoubleQuoteFieldState()
        {
            currentState = doubleQuoteState;
        }
        
        public void ToRegularFieldState(bool hi = false)
        {
            currentState = regularFieldState;
            holdInput = hi;
        }

        /// <summary>
        /// Returns false when the state held the input. Example: for 'a' at line start,
        /// StartLineState holds it, StartFieldState holds it again, and RegularFieldState appends
        /// it, so one code takes three calls.
        /// </summary>
        public bool Handle(int cc)
        {
            holdInput = false;
            currentChar = cc;
            currentState.Handle(this);
            return !holdInput;
        }
    }
}
