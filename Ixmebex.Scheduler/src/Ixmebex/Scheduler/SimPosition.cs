/*
 * Holds a fixed X, Y, Z position set once at construction and hands it back through out
 * parameters, alongside a transponder UID that can be read and set at any time.
 */
using Ixmebex.UID;

namespace Ixmebex.Scheduler
{
    public class SimPosition
    {
        public SimPosition( ISystemInterface ISystem, double X, double Y, double Z)
        {
            m_ISystem = ISystem;
            m_dfX = X;
            m_dfY = Y;
            m_dfZ = Z;
        }

        public void GetPosition( out double dfX, out double dfY, out double dfZ)
        {
            dfX = m_dfX;
            dfY = m_dfY;
            dfZ = m_dfZ;
        }

        public DeviceUID Transponder { get => m_Transponder; set => m_Transponder = value; }

        double m_dfX, m_dfY, m_dfZ;

        ISystemInterface m_ISystem;
        DeviceUID m_Transponder;
    }
}
