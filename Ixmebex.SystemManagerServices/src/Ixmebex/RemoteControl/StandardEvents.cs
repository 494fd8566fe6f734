/*
 * The event the remote control raises for every request it carries out: the event manager logs it
 * with the request's text as the user-transaction record of remote operation.
 */
namespace Ixmebex.RemoteControl
{
    public static class StandardEvents
    {
        public enum eType
        {
            ZenritroRemoteControl = 12000
        }
    }
}
