/*
 * The marker a settings object with debug settings (IDBProperties) passes to
 * SetModifiedProperties when its modem debug level is written.
 */
using System;

namespace Ixmebex.DeviceManager.Interface
{
    [Serializable]
    public class DBPropertyModified : DevicePropertyModified
    {
        protected DBPropertyModified(string propertyUid)
            : base(propertyUid)
        {
        }

        public static readonly DBPropertyModified Modem = new DBPropertyModified("Modem");
    }
}
