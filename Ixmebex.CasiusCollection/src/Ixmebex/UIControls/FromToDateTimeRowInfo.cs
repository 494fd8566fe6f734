
namespace Ixmebex.UIControls
{
    /// <summary>
    /// Represents the row number of the ‘from to date time’ row in a GUI screen,
    /// as well as the GUI controls within that row
    /// </summary>
    public class FromToDateTimeRowInfo
    {
        #region Member Variables

        /// <summary>
        /// Row number of ‘from to date time’ row
        /// </summary>
        public int RowNumber = -1;

        /// <summary>
        /// Controls whether 'FromTextBox' and 'ToTextBox' is used or not
        /// </summary>
        public StandardCheckBox UseCheckBox;

        /// <summary>
        /// The ‘from’ date/time filter control within the GUI control row
        /// </summary>
        public StandardTextBox FromTextBox;

        /// <summary>
        /// The ‘to’ date/time filter control within the GUI control row
        /// </summary>
        public StandardTextBox ToTextBox;

        #endregion //Member Variables
    }
}
