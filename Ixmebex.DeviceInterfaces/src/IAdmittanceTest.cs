/*
 * Contract for starting, aborting and polling an admittance test run from a named file, with
 * subscription to its updates.
 */
using Ixmebex.Generic.DataTypes.Primitives;

public interface IAdmittanceTest
{
    bool StartTest(string sFilename);

    bool Abort();

    bool IsRunning();

    void SubscribeTo_AdmittanceTestUpdates(BaseSuperDelegate DownloadStateHandler);

    void UnSubscribeTo_AdmittanceTestUpdates(BaseSuperDelegate DownloadStateHandler);
}
