/*
 * Names the purpose a caller gives when it asks for a brand-new UID through a UIDType constructor.
 * Every member produces a fresh random value; the member only documents at the call site what the
 * UID is for (a device instance, a session association, a transducer pulse, ...). Persisted and
 * received UIDs are built from their stored value instead.
 */
namespace Ixmebex.UID
{
    public enum UIDType
    {
        Unspecified,
        UID_INVALID,
        VALID,
        RandomUID,
        Generic,
        BaseUID,
        Ixmebex,
        Device,
        Instance,
        Singular,
        Main,
        TYPE_1,
        OBC,
        Report,
        Transceiver,
        Transducer,
        Instrument,
        Operational,
        Use_UID_Table
    }
}
