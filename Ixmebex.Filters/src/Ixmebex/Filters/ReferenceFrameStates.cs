/*
 * Setters and the Clear methods change only the write fields, while getters read the read fields.
 * The read fields change only inside SwapReadWrite, which copies every write value across at once.
 * Readers therefore see no new value and no half-finished clear until a swap runs. SwapReadWrite,
 * the setters and the position and velocity getters all take m_SwapLock in write mode, so they run
 * one at a time.
 */
using Ixmebex.Helpers;
using Ixmebex.Observations;
using System;

namespace Ixmebex.Filters
{
    /// <summary>
    /// Each value is kept as a read and write pair: the write member holds the staged value, and
    /// the read member holds what was last published.
    /// </summary>
    [Serializable]
    public class ReferenceFrameStates
    {
        private IGridPositionObs m_Position_Read;
        private IGridPositionObs m_Position_Write;

        private bool m_bPositionUpdated_Read;
        private bool m_bPositionUpdated_Write;

        private IHeadingObs m_Heading_Read;
        private IHeadingObs m_Heading_Write;

        private bool m_bHeadingUpdated_Read;
        private bool m_bHeadingUpdated_Write;

        /// <summary>
        /// Only ClearState clears this flag by itself, and only when it clears a position
        /// component. Clearing heading or velocity components leaves it unchanged.
        /// </summary>
        private bool m_bOKForPrediction_Read;
        private bool m_bOKForPrediction_Write;


        private IVelocityObs m_Velocity_Read;
        private IVelocityObs m_Velocity_Write;

        private bool m_bVelocityUpdated_Read;
        private bool m_bVelocityUpdated_Write;

        /// <summary>
        /// Every locked member enters this lock in write mode with the same argument, so none of
        /// them can overlap.
        /// </summary>
        private LevelledReaderWriterLockSlim m_SwapLock = new LevelledReaderWriterLockSlim(0);

        /// <summary>
        /// Keeps the reference it is given, without copying it. A later ClearState edits that same
        /// object in place. Passing null stages an empty position.
        /// </summary>
        public void SetPosition ( IGridPositionObs gpo )
        {
            using (var lock1 = m_SwapLock.EnterWrite (33000))
            {
                m_Position_Write = gpo;
            }
        }

        /// <summary>
        /// Returns a clone of the published position, so changes the caller makes do not reach the
        /// stored copy. Returns null if nothing is published, or if the clone does not cast to
        /// IGridPositionObs.
        /// </summary>
        public IGridPositionObs GetPosition()
        {
            using (var lock1 = m_SwapLock.EnterWrite(33000))
            {
                return m_Position_Read?.Clone() as IGridPositionObs;
            }
        }

        public void SetVelocity(IVelocityObs vel)
        {
            using (var lock1 = m_SwapLock.EnterWrite(33000))
            {
                m_Velocity_Write = vel;
            }
        }

        public IVelocityObs GetVelocity()
        {
            using (var lock1 = m_SwapLock.EnterWrite(33000))
            {
                return m_Velocity_Read?.Clone() as IVelocityObs;
            }
        }

        /// <summary>
        /// The getter returns the published object itself, not a clone, and does not take the lock.
        /// The setter only stages the value.
        /// </summary>
        public IHeadingObs Heading
        {
            get => m_Heading_Read;
            set { using (var lock1 = m_SwapLock.EnterWrite(33000)) { m_Heading_Write = value; } }
        }

        /// <summary>
        /// Like the other flags, get reads the published value, while set stages a value that
        /// appears only after a swap.
        /// </summary>
        public bool PositionUpdated
        {
            get => m_bPositionUpdated_Read;
            set { using (var lock1 = m_SwapLock.EnterWrite(33000)) { m_bPositionUpdated_Write = value; } }
        }

        public bool VelocityUpdated
        {
            get => m_bVelocityUpdated_Read;
            set { using (var lock1 = m_SwapLock.EnterWrite(33000)) { m_bVelocityUpdated_Write = value; } }
        }

        public bool HeadingUpdated
        {
            get => m_bHeadingUpdated_Read;
            set { using (var lock1 = m_SwapLock.EnterWrite(33000)) { m_bHeadingUpdated_Write = value; } }
        }

        public bool OKForPrediction
        {
            get => m_bOKForPrediction_Read;
            set { using (var lock1 = m_SwapLock.EnterWrite(33000)) { m_bOKForPrediction_Write = value; } }
        }


        /// <summary>
        /// Publishes all staged values together under one lock hold, so a reader never sees a
        /// position from one swap and a flag from another.
        /// </summary>
        public void SwapReadWrite ()
        {
            using ( var lock1 = m_SwapLock.EnterWrite(33000) )
            {
                // A null write value makes the read value null, so a cleared value replaces the
                // old one when it is published.
                if ( m_Position_Write != null )
                    m_Position_Read = m_Position_Write.Clone() as IGridPositionObs;
                else
                    m_Position_Read = null;
                // Each flag is copied next to its value, so a value and its Updated flag are
                // always published together.
                m_bPositionUpdated_Read = m_bPositionUpdated_Write;

                if ( m_Velocity_Write != null )
                    m_Velocity_Read = m_Velocity_Write.Clone() as IVelocityObs;
                else
                    m_Velocity_Read = null;
                m_bVelocityUpdated_Read = m_bVelocityUpdated_Write;

                if ( m_Heading_Write != null )
                    m_Heading_Read = m_Heading_Write.Clone() as IHeadingObs;
                else
                    m_Heading_Read = null;
                m_bHeadingUpdated_Read = m_bHeadingUpdated_Write;

                m_bOKForPrediction_Read = m_bOKForPrediction_Write;
            }
        }

        /// <summary>
        /// Staged values that were set earlier are also published, because the final swap copies
        /// every write field.
        /// </summary>
        public void ClearState(StateInfo stateInfo)
        {
            // Any TimeDependency other than CONSTANT or VELOCITY changes nothing, but the swap
            // still runs.
            if (stateInfo.TimeDependency == StateTimeDependency.SCALAR)
            {
                if(stateInfo.Type == StateTypes.EASTING )
                {
                    using (var lock1 = m_SwapLock.EnterWrite(33000))
                    {
                        if (m_Position_Write != null)
                        {
                            m_Position_Write.X = double.NaN;
                            m_Position_Write.XValid = false;
                        }

                        // For example, a CONSTANT NORTHING entry sets Y to NaN and YValid to
                        // false, and sets this flag to false. The swap then publishes all three.
                        m_bOKForPrediction_Write = false;
                    }
                }

                if (stateInfo.Type == StateTypes.NORTHING)
                {
                    using (var lock1 = m_SwapLock.EnterWrite(33000))
                    {
                        if (m_Position_Write != null)
                        {
                            m_Position_Write.Y = double.NaN;
                            m_Position_Write.YValid = false;
                        }

                        m_bOKForPrediction_Write = false;
                    }
                }

                if (stateInfo.Type == StateTypes.HEIGHT)
                {
                    using (var lock1 = m_SwapLock.EnterWrite(33000))
                    {
                        if (m_Position_Write != null)
                        {
                            m_Position_Write.Z = double.NaN;
                            m_Position_Write.ZValid = false;
                        }

                        m_bOKForPrediction_Write = false;
                    }
                }

                // Clearing heading does not touch OKForPrediction, unlike the position components.
                if (stateInfo.Type == StateTypes.HEADING)
                {
                    using (var lock1 = m_SwapLock.EnterWrite(33000))
                    {
                        if (m_Heading_Write != null)
                        {
                            m_Heading_Write.Heading = double.NaN;
                            m_Heading_Write.HeadingValid = false;
                        }
                    }
                }
            }
            else if ( stateInfo.TimeDependency == StateTimeDependency.VELOCITY )
            {
                // Velocity components are set to NaN and marked invalid, and OKForPrediction is
                // left as it is.
                if (stateInfo.Type == StateTypes.EASTING)
                {
                    using (var lock1 = m_SwapLock.EnterWrite(33000))
                    {
                        if (m_Velocity_Write != null)
                        {
                            m_Velocity_Write.X = double.NaN;
                            m_Velocity_Write.XValid = false;
                        }
                    }
                }

                if (stateInfo.Type == StateTypes.NORTHING)
                {
                    using (var lock1 = m_SwapLock.EnterWrite(33000))
                    {
                        if (m_Velocity_Write != null)
                        {
                            m_Velocity_Write.Y = double.NaN;
                            m_Velocity_Write.YValid = false;
                        }

                    }
                }

                if (stateInfo.Type == StateTypes.HEIGHT)
                {
                    using (var lock1 = m_SwapLock.EnterWrite(33000))
                    {
                        if (m_Velocity_Write != null)
                        {
                            m_Velocity_Write.Z = double.NaN;
                            m_Velocity_Write.ZValid = false;
                        }
                    }
                }
            }

            // Without this swap, the cleared components would stay hidden from readers until the
            // next swap.
            SwapReadWrite();
        }

        /// <summary>
        /// Each setter takes the lock on its own. Readers still see the old published state until
        /// the final swap publishes everything cleared at once.
        /// </summary>
        public void ClearAll()
        {
            SetPosition(null);
            PositionUpdated = false;
            SetVelocity(null);
            VelocityUpdated = false;
            Heading = null;
            HeadingUpdated = false;
            OKForPrediction = false;

            SwapReadWrite();
        }

        /// <summary>
        /// Heading, HeadingUpdated and OKForPrediction keep their staged values and are published
        /// again unchanged.
        /// </summary>
        public void ClearPositionAndVelocity()
        {
            SetPosition(null);
            PositionUpdated = false;
            SetVelocity(null);
            VelocityUpdated = false;

            SwapReadWrite();
        }

    }
}
