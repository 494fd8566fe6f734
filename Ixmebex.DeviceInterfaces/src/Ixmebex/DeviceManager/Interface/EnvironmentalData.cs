/*
 * Carries the conditions a positioning calculation works with: average and surface sound speed in
 * metres per second, maximum range in metres and latitude in degrees. The constructor sets all
 * four once and they are exposed read-only; the class is marked Serializable so instances can be
 * serialized.
 */
namespace Ixmebex.DeviceManager.Interface
{
    /// <summary>
    /// Information describing the local environment.
    /// </summary>
    [System.Serializable,]
    public class EnvironmentalData
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="dAverageSoundSpeed"></param>
        /// <param name="dSurfaceSoundSpeed"></param>
        /// <param name="nMaximumRange"></param>
        /// <param name="dLatitude"></param>
        public EnvironmentalData(double dAverageSoundSpeed, double dSurfaceSoundSpeed, uint nMaximumRange, double dLatitude)
        {
            // No range checks are made; every value is stored as given.
            m_dAverageSoundSpeed = dAverageSoundSpeed;
            m_dSurfaceSoundSpeed = dSurfaceSoundSpeed;
            m_dLatitude = dLatitude;
            // nMaximumRange is an unsigned int, so a negative range cannot be passed; zero is
            // stored unchanged.
            m_nMaximumRange = nMaximumRange;
        }

        /// <summary>
        /// Maximum range in units of metres.
        /// </summary>
        public uint MaximumRange
        {
            get
            {
                return m_nMaximumRange;
            }
        }

        /// <summary>
        /// Average sound speed in the water column in units of metres/second.
        /// </summary>
        public double AverageSoundSpeed
        {
            get
            {
                return m_dAverageSoundSpeed;
            }
        }

        /// <summary>
        /// Surface sound speed in units of metres/second
        /// </summary>
        public double SurfaceSoundSpeed
        {
            get
            {
                return m_dSurfaceSoundSpeed;
            }
        }

        /// <summary>
        /// Latitude in degrees.
        /// </summary>
        public double Latitude
        {
            get
            {
                return m_dLatitude;
            }
        }

        private uint m_nMaximumRange;
        private double m_dSurfaceSoundSpeed = double.MinValue;
        private double m_dAverageSoundSpeed = double.MinValue;
        private double m_dLatitude = double.MinValue;
    }
}
