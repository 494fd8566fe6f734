/*
 * Names an association: a set of data items that belong together, such as the observations of one
 * interrogation or the events of one calibration session. An association is itself a data object,
 * so its UID can also serve where a DataObjectUID is expected, such as an alarm category.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class AssociationUID : DataObjectUID
    {
        public AssociationUID()
        {
        }

        public AssociationUID(long nValue) : base(nValue)
        {
        }

        public AssociationUID(UIDType tUID) : base(tUID)
        {
        }
    }
}
