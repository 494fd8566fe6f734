/*
 * System status text with a CRC error flag, shaped like IRemoteControlData.
 */
namespace Ixmebex.Observations
{
    ///<summary>
    ///SystemStatus data base class
    ///</summary>
    public interface ISystemStatusData : IDataItem
    {
        string Text { get; set; }
        bool CrcError { get; set; }
    }
}
