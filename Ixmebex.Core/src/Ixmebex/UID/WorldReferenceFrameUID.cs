/*
 * Names the world frame. There is only one world, so every WorldReferenceFrameUID, however it was
 * made, has the same fixed value and equals WorldUID.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class WorldReferenceFrameUID : ReferenceFrameUID
    {
        public static readonly WorldReferenceFrameUID WorldUID = new WorldReferenceFrameUID();

        private const long WorldValue = 1;

        public WorldReferenceFrameUID() : base(WorldValue)
        {
        }
    }
}
