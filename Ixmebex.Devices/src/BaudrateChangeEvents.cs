/// <summary>
/// Holds the message text for a baud-rate change, with the new rate filled into {0}.
/// </summary>
internal class BaudrateChangeEvents
{
	public BaudrateChangeEvents()
	{
	}

	public static string _BAUDRATECHANGED = "baud rate changed to {0}";
}
