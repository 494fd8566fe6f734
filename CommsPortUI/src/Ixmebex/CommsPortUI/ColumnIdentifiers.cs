/*
 * Holds the string keys that name table columns, used when asking the table for a cell, sorting,
 * or checking which columns the UI lock applies to.
 */
using System;

namespace Ixmebex.CommsPortUI
{
    public class ColumnIdentifiers
    {
        public const string Invalid = "Invalid";
        public const string Select = "Select";
        public const string Port = "Port";
        public const string Baud = "Baud";
        public const string Name = "Name";
        public const string Type = "Type";
        public const string Protocol = "Protocol";
        public const string Location = "Location";
        public const string UseInTracking = "UseInTracking";
        public const string Data = "Data";
        public const string Edit = "Edit";
        public const string ViewComms = "ViewComms";
    };
}
