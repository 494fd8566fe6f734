/*
 * Stand-in for the USB security-key library: the security manager that watches for attached keys
 * and reports authentication changes and key activation requests.
 */
using Ixmebex.Generic.DataTypes.Primitives;

namespace Ixmebex.Security
{
    public interface ISMS
    {
        event RaiseEventDelegate RaiseEventEvent;

        void RequestDDSStatusUpdate(bool bForce);

        void StartPeriodicDDSChecking();

        string[] GetAttachedSecurityKeys();

        string[] GetSecurityKeySummary(string clientRef);

        void SubscribeTo_AuthenticationChanged(BaseSuperDelegate del, eDeNovoProductType productType);

        void SubscribeTo_DongleActivationRequest(BaseSuperDelegate del);

        void UnSubscribeTo_DongleActivationRequest(BaseSuperDelegate del);

        void SetDongleActivation(bool bActivate);
    }
}
