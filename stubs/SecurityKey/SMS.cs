/*
 * Stand-in for the USB security-key library, which is not available here. The security manager
 * finds no key attached: it lists no keys and no summary, and every status request tells the
 * authentication subscribers that nothing authenticated, with the no-key settings record. With no
 * key there is nothing to check periodically, to activate or to log.
 */
using System;
using System.Collections.Generic;
using Ixmebex.Generic.DataTypes.Primitives;

namespace Ixmebex.Security
{
    public class SMS : ISMS
    {
        private BaseSuperDelegate m_AuthenticationChanged;

        public SMS(eDeNovoProductType productType)
        {
        }

        public event RaiseEventDelegate RaiseEventEvent;

        public void RequestDDSStatusUpdate(bool bForce)
        {
            m_AuthenticationChanged?.Invoke(this, new List<EventArgs> { new AuthenticationEventArgs(false, new DeNovo()) });
        }

        public void StartPeriodicDDSChecking()
        {
        }

        public string[] GetAttachedSecurityKeys()
        {
            return new string[0];
        }

        public string[] GetSecurityKeySummary(string clientRef)
        {
            return new string[0];
        }

        public void SubscribeTo_AuthenticationChanged(BaseSuperDelegate del, eDeNovoProductType productType)
        {
            m_AuthenticationChanged += del;
        }

        public void SubscribeTo_DongleActivationRequest(BaseSuperDelegate del)
        {
        }

        public void UnSubscribeTo_DongleActivationRequest(BaseSuperDelegate del)
        {
        }

        public void SetDongleActivation(bool bActivate)
        {
        }
    }
}
