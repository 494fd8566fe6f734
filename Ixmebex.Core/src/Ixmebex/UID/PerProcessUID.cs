/*
 * Names one running program instance, such as a user interface console taking part in the
 * active/passive console handover.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class PerProcessUID : BaseUID
    {
    }
}
