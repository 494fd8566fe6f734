/*
 * The debug settings of a unit that the DB command reads and sets: the modem debug level. The
 * settings object records a change of it under DBPropertyModified.Modem.
 */
namespace Ixmebex.DeviceManager.Interface
{
    public interface IDBProperties
    {
        int Modem { get; set; }

        bool ArePropertiesModified(params DevicePropertyModified[] propertiesToCheck);
    }
}
