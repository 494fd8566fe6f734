/*
 * String keys that name the table columns. For example, DateTime is the key passed to SortOnField
 * to sort the installation history by date.
 */
using System;

namespace UsageCounterViewer
{
    public class ColumnIdentifiers
	{
		public const string Invalid = "Invalid";
		public const string Select = "Select";
		public const string DateTime = "DateTime";
		public const string Action = "Action";
		public const string Product = "Product";
		public const string Version = "Version";
		public const string Context = "Context";
		public const string RunTime = "RunTime";
		public const string TrackingTime = "TrackingTime";
    }
}
