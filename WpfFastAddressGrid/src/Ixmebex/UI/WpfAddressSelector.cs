/*
 * The beacon address selector: a tab of address cells per signalling band, from which the operator
 * picks beacon addresses. It is the quick-track address grid under the name the beacon setup pages
 * and the pinger locator's channel picker place: tabs are shown or hidden per band or per beacon
 * type, and SelectionMadeEvent hands over the cells chosen.
 */
namespace Ixmebex.UI
{
    public class WpfAddressSelector : WpfFastAddressForQuickTrack
    {
    }
}
