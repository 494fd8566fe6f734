/*
 * Replay of logged data: choose the item types, sources and time window, then start, pause or
 * stop, move to a time or change the playback speed. Each call reports whether it was done.
 */
using System;
using System.Collections.Generic;
using Ixmebex.UID;

namespace Ixmebex.NLogger
{
    public interface IReplay
    {
        bool Replay(List<Int64> DataItemTypes, List<PhysicalObjectUID> Sources, DateTime From, DateTime To);

        bool ReplayStart();

        bool ReplayPause();

        bool ReplayStop();

        bool ReplaySetTime(DateTime replayTime);

        bool ReplayPlaybackSpeed(short Multiplier);
    }
}
