/// <summary>
/// A Range Reply Interface To Allow Event Info
/// </summary>
public interface IRangeReply
{        
    /// <summary>
    /// Get the EventId for the reply
    /// </summary>
    int EventID
    {
        // Only a getter is declared, so consumers of a reply can read its event identifier but
        // never assign it.
        get;
    }

    /// <summary>
    /// Get the cycle id for the reply
    /// </summary>
    int CycleID
    {
        get;
    }
}
