/*
 * Holds one transceiver's list of scheduled transmit and receive events and decides whether a new
 * event can be added without a clash. Adding, removing and pruning events all take the levelled
 * write lock with a 33000 timeout value. AddAcousticEvent compares the new event with each
 * existing one. Transmit pulses are padded by the system's reverberation delay, and command
 * interrogations are extended by one second before their start. DeleteExpiredEvents drops events
 * that ended more than 20 seconds ago.
 */
using System;
using System.Collections.Generic;
using Ixmebex.Acoustics;
using Ixmebex.UID;
using Ixmebex.Helpers;
using Ixmebex.Time;
using System.Linq;

namespace Ixmebex.Scheduler
{
    [Serializable()]
    public class TransceiverTimeline : ITransceiverTimeline
    {
        private List<IAcousticEvent> m_pAcousticEvents = new List<IAcousticEvent>();
        private DeviceUID m_pUID;
        const string cLineGUID = "{03ED9A0A-A449-4235-9937-2973344F119A}";
        private LevelledReaderWriterLockSlim m_TransceiverTimeLineLock = new LevelledReaderWriterLockSlim(2, cLineGUID);
        ISystemInterface m_ISystem;

        public TransceiverTimeline(DeviceUID pUID, ISystemInterface pISystem)
        {
            m_pUID = pUID;
            m_ISystem = pISystem;
        }

        public DeviceUID UID { get { return m_pUID; } }
        public List<IAcousticEvent> AcousticEvents { get { return m_pAcousticEvents; } }

        // Remove the event from the timeline
        public bool RemoveAcousticEvent(AcousticEvent pEvent)
        {
            bool bDeleted = false;
            using (m_TransceiverTimeLineLock.EnterWrite(33000))
            {
                for (int nExEvent = 0; nExEvent < AcousticEvents.Count; nExEvent++)
                {
                    // Matches on UID value rather than on reference and removes only the first
                    // match; returns false when no event has that UID.
                    if( AcousticEvents[nExEvent].UID.Value == pEvent.UID.Value )
                    {
                        m_pAcousticEvents.RemoveAt(nExEvent);
                        bDeleted = true;
                        break;
                    }
                }
            }
            return bDeleted;

        }

        // Determine if the event can be added to the timeline
        // bWrite if the event can be added to the timeline
        public bool AddAcousticEvent(AcousticEvent pEvent, bool bWrite)
        {
            // bFits starts true and is only ever cleared, so one clash with any existing event is
            // enough to reject the new one; an empty timeline always fits.
            bool bFits = true;

            using (m_TransceiverTimeLineLock.EnterWrite(33000))
            {
                // Captured before the scan, and the list does not change during it, so a written
                // event always goes to the end: the list keeps insertion order, not time order.
                int nIndex = AcousticEvents.Count;
                for (int nExEvent = 0; nExEvent < AcousticEvents.Count; nExEvent++)
                {
                    IAcousticEvent iExistingEvent = AcousticEvents[nExEvent];
                    if (iExistingEvent != null)
                    {
                        PCInstrumentTime EventEndTime = pEvent.End;
                        PCInstrumentTime EventStartTime = pEvent.Start;
                        PCInstrumentTime ExistingEventEndTime = iExistingEvent.End;
                        PCInstrumentTime ExistingEventStartTime = iExistingEvent.Start;

                        // Only one side is padded in each comparison. A new TxPulse is widened by
                        // the reverb delay at both ends, and a new CommandInterrogation gains 1000
                        // ms before its start. An existing TxPulse is padded only when the new
                        // event is neither. For example, a new TxPulse at 100–110 ms with a 50 ms
                        // reverb delay is checked as 50–160 ms.
                        if (pEvent is TxPulse)
                        {
                            EventEndTime += m_ISystem.GetReverbDelay();
                            EventStartTime -= m_ISystem.GetReverbDelay();
                        }
                        else if (pEvent is CommandInterrogation)
                        {
                            EventEndTime += TimeSpan.FromMilliseconds(0);
                            EventStartTime -= TimeSpan.FromMilliseconds(1000);
                        }
                        else if (iExistingEvent is TxPulse)
                        {
                            ExistingEventEndTime += m_ISystem.GetReverbDelay();
                            ExistingEventStartTime -= m_ISystem.GetReverbDelay();
                        }

                        // Skinny pulse across a pulse that is already in the timeline
                        if (ExistingEventStartTime < EventEndTime)
                        {
                            if (ExistingEventEndTime > EventStartTime)
                            {
                                // Two transmit pulses may overlap only when they share a channel
                                // and start at exactly the same instant; any other overlap is a
                                // clash.
                                if (pEvent is TxPulse && iExistingEvent is TxPulse)
                                {
                                    // If they have the same frequency and overlap - exactly then it is multiplexable so return insertable!
                                    if ((Channel)((TxPulse)pEvent).Channel != (Channel)((TxPulse)iExistingEvent).Channel
                                        || ((TxPulse)pEvent).Start != ((TxPulse)iExistingEvent).Start)
                                    {
                                        bFits = false;
                                    }
                                }
                                else
                                {
                                    bFits = false;
                                }
                            }
                        }

                        // two comms command interrogates to the same device or TOTDMA safety that overlap in time?
                        // This is a problem.
                        if (ExistingEventEndTime >= EventStartTime && ExistingEventStartTime <= EventEndTime)
                        {

                            if ( iExistingEvent.IsScheduledCommand )
                            {
                                if (pEvent.IsScheduledCommand)
                                {
                                    if (pEvent is TxPulse && iExistingEvent is TxPulse)
                                    {
                                        // If they have the same frequency and overlap - exactly then it is multiplexable so return insertable!
                                        if ((Channel)((TxPulse)pEvent).Channel != (Channel)((TxPulse)iExistingEvent).Channel
                                            || ((TxPulse)pEvent).Start != ((TxPulse)iExistingEvent).Start)
                                        {
                                            bFits = false;
                                        }
                                    }
                                    else
                                    {
                                        bFits = false;
                                    }
                                }
                            }
                        }
                    }
                }
                // With bWrite true the event is inserted whatever the checks found and the method
                // returns true; with bWrite false the list is untouched and the result of the fit
                // check is returned.
                if (bWrite)
                {
                    m_pAcousticEvents.Insert(nIndex, (IAcousticEvent)pEvent);
                }
            }
            return bFits || bWrite;
        }

        public void PrintTimeline()
        {
            using (m_TransceiverTimeLineLock.EnterRead())
            {
                for (int i = 0; i < m_pAcousticEvents.Count; i++)
                {
                    var iEvent = m_pAcousticEvents[i];
                }
            }
        }

        public void DeleteExpiredEvents()
        {
            using (m_TransceiverTimeLineLock.EnterWrite(33000))
            {
                // Delete any events that ended more than 20 seconds ago
                PCInstrumentTime limit = PCInstrumentTime.Now - TimeSpan.FromSeconds(20);

                // Walks backwards so that RemoveAt does not shift the indices still to be visited;
                // null entries are kept.
                for (int i = (m_pAcousticEvents.Count - 1); i >= 0; i--)
                {
                    var evt = m_pAcousticEvents[i];
                    if (evt != null)
                    {
                        if (evt.End < limit)
                        {
                            m_pAcousticEvents.RemoveAt(i);
                        }
                    }
                }
            }
        }
    }
}
