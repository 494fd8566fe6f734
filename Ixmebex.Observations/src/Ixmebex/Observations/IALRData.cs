/*
 * Alarm record: free text plus a short alarm id, on top of the IDataItem fields.
 */
namespace Ixmebex.Observations
{
    ///<summary>
    ///Alarm data base class
    ///</summary>
    public interface IALRData : IDataItem
    {
        string Text { get; set; }
        short AlarmId { get; set; }
    }
}
