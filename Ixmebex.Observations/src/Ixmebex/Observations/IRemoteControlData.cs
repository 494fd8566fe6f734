/*
 * Remote control text plus a CRC error flag, on top of the IDataItem fields.
 */
namespace Ixmebex.Observations
{
    /// <summary>
    /// The abstract class holding remote control data
    /// </summary>
    public interface IRemoteControlData : IDataItem
    {
        string Text { get; set; }
        bool CrcError { get; set; }
    }
}
