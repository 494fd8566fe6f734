/*
 * A firmware loader for a unit on a serial or network line: it is told the baud rate to load at,
 * sends an application file to the unit, and reports how far it has got (progress events) and
 * what it is doing (status events) to the handlers subscribed for them.
 */
using System;
using Ixmebex.Communication;

namespace Bootloader
{
    public interface IBootloader
    {
        void SetDownloadBaudRate(int nBaud);

        void DownloadApplication(int nApplicationIndex, string sFileName, ICommunicationDevice iCommsDevice);

        void SubscribeForProgress(EventHandler handler);

        void UnSubscribeForProgress(EventHandler handler);

        void SubscribeForStatus(EventHandler handler);

        void CancelDownloadOperations();
    }
}
