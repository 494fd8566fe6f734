/*
 * Two small predicate classes pick out an IR_Command or a BR_Command whose event ID equals the one
 * given at construction. Each holds only that ID, compares it with the command's GetEventID, and
 * returns false for a null command. An instance is built once per event ID and its IsMatch can
 * then be applied to any number of commands.
 */
using Ixmebex.DeviceManager.Devices.Signals;
namespace Devices
{
    /// <summary>
    /// Class that evaluates whether an IR_Command is matched or not
    /// Used to identify the command(s) that returned a record as an 
    /// IR Event
    /// </summary>
    public class FindIRCommandByEventID
    {
        /// <summary>
        /// the event to match on
        /// </summary>
        private int m_nEventID;

        /// <summary>
        /// evaluates if the command is matched
        /// </summary>
        /// <param name="command">the IR_Command to match</param>
        /// <returns>indicator if command matched</returns>
        public bool IsMatch(IR_Command command)
        {
            bool bMatched = false;

            // A null command never matches; for an ID of 17, only a command whose GetEventID
            // returns 17 does.
            if (command != null && command.GetEventID() == m_nEventID)
            {
                bMatched = true;
            }

            return bMatched;
        }

        /// <summary>
        /// Constructor takes the event ID to compare with.
        /// </summary>
        /// <param name="nEventID">Event ID to match</param>
        public FindIRCommandByEventID(int nEventID)
        {
            // The ID is fixed for the life of the instance, as nothing else assigns it.
            m_nEventID = nEventID;
        }
    }

    /// <summary>
    /// Class that evaluates whether an BR_Command is matched or not
    /// Used to identify the command(s) that returned a record as an 
    /// BR Event
    /// </summary>
    public class FindBRCommandByEventID
    {
        /// <summary>
        /// the event to match on
        /// </summary>
        private int m_nEventID;

        /// <summary>
        /// evaluates if the command is matched
        /// </summary>
        /// <param name="command">the BR_Command to match</param>
        /// <returns>indicator if command matched</returns>
        public bool IsMatch(BR_Command command)
        {
            bool bMatched = false;

            // The same test as for IR_Command: null fails and the event IDs must be equal.
            if (command != null && command.GetEventID() == m_nEventID)
            {
                bMatched = true;
            }

            return bMatched;
        }

        /// <summary>
        /// Constructor takes the event ID to compare with.
        /// </summary>
        /// <param name="nEventID">Event ID to match</param>
        public FindBRCommandByEventID(int nEventID)
        {
            m_nEventID = nEventID;
        }
    }
}
