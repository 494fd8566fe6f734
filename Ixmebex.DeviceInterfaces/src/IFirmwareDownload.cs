/*
 * Contract for downloading firmware from a file at a given baud rate, with abort, a running check
 * and update subscriptions.
 */
using Ixmebex.Generic.DataTypes.Primitives;

public interface IFirmwareDownload
{
    bool Download(string sFilname, int nBaud);

    bool Abort();

    bool IsRunning();

    void SubscribeTo_FirmwareDownloadUpdates(BaseSuperDelegate DownloadStateHandler);

    void UnSubscribeTo_FirmwareDownloadUpdates(BaseSuperDelegate DownloadStateHandler);
}
