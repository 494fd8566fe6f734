/*
 * A unit-aware offset in the vessel's frame, given as forward, starboard and up distances in
 * metres, each in its own distance box.
 */
using Ixmebex.WpfControls;

namespace Ixmebex.UIControls
{
    public class UACForwardStarboardUp : WpfUnitAwareCompositeControl
    {
        private readonly UACDistance m_Forward;
        private readonly UACDistance m_Starboard;
        private readonly UACDistance m_Up;

        public UACForwardStarboardUp()
        {
            m_Forward = AddPart("Forward", new UACDistance());
            m_Starboard = AddPart("Starboard", new UACDistance());
            m_Up = AddPart("Up", new UACDistance());
        }

        public double Forward
        {
            get { return m_Forward.Value; }
            set { m_Forward.Value = value; }
        }

        public double Starboard
        {
            get { return m_Starboard.Value; }
            set { m_Starboard.Value = value; }
        }

        public double Up
        {
            get { return m_Up.Value; }
            set { m_Up.Value = value; }
        }
    }
}
