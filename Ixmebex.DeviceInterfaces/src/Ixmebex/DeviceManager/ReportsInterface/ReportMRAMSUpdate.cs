/*
 * Immutable snapshot of one report: pitch, roll and an update time for the BOP and for the LFJ,
 * plus a differential tilt and a course to steer. The constructor fixes every value and read-only
 * properties expose them, so a report can be read but never altered after it is created.
 */
using System;
using Ixmebex.Helpers;

namespace Ixmebex.DeviceManager.ReportsInterface
{
    [Serializable]
    public class ReportMRAMSUpdate
    {
        private double m_dBOPPitch;
        private double m_dBOPRoll;
        private CommonTime m_dBOPUpdateTime = CommonTime.MinValue;
        private double m_dLFJPitch;
        private double m_dLFJRoll;
        private CommonTime m_dLFJUpdateTime = CommonTime.MinValue;
        private double m_dDifferentialTilt;
        private double m_dCourseToSteer;

        /// <summary>
        /// Differential tilt and course to steer are taken as given rather than computed from the
        /// pitch and roll arguments, and the constructor applies no range checks.
        /// </summary>
        public ReportMRAMSUpdate(double dBOPPitch, double dBOPRoll, CommonTime BOPUpdateTime, double dLFJPitch, double dLFJRoll, CommonTime LFJUpdateTime, double dDifferentialTilt, double dCourseToSteer)
        {
            m_dBOPPitch = dBOPPitch;
            m_dBOPRoll = dBOPRoll;
            m_dBOPUpdateTime = BOPUpdateTime;
            m_dLFJPitch = dLFJPitch;
            m_dLFJRoll = dLFJRoll;
            m_dLFJUpdateTime = LFJUpdateTime;
            m_dDifferentialTilt = dDifferentialTilt;
            m_dCourseToSteer = dCourseToSteer;
        }

        public double BOPPitch { get { return m_dBOPPitch; } }
        public double BOPRoll { get { return m_dBOPRoll; } }
        public CommonTime BOPUpdateTime { get { return m_dBOPUpdateTime; } }
        public double LFJPitch { get { return m_dLFJPitch; } }
        public double LFJRoll { get { return m_dLFJRoll; } }
        public CommonTime LFJUpdateTime { get { return m_dLFJUpdateTime; } }
        public double DifferentialTilt { get { return m_dDifferentialTilt; } }
        public double CourseToSteer { get { return m_dCourseToSteer; } }
    }
}
