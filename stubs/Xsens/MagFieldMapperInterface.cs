/*
 * Stand-in for the outside sensor vendor's magnetic-field-mapper interface class, which drives the
 * vendor's mapping library. That library is not here, so the stand-in never finds sensor data: a
 * loaded log has no sensor, processing never starts, no result is written and every vector it
 * fills stays empty. Done events (never raised here) still set Success.
 */
using System;
using MagFieldMapper;

namespace Xsens
{
    public class MagFieldMapperInterface : IDisposable
    {
        public XsDeviceId DeviceId { get; set; }

        public bool HasSensor => false;

        public XsMfmResultValue Success { get; private set; }

        public void addCallbackHandler(MyMfmCallback callback)
        {
        }

        public void loadLogFile(XsString fileName)
        {
        }

        public void startProcessing()
        {
        }

        public void doIfMfmDone(MfmDoneEventArgs e)
        {
            Success = e.Result;
        }

        public bool writeToFile()
        {
            return false;
        }

        public void getResiduals(ref XsVector residualsX, ref XsVector residualsY, ref XsVector residualsXModel, ref XsVector residualsYModel)
        {
        }

        public void GetNormMagFieldMfm(ref XsVector norms)
        {
        }

        public void GetNormMagFieldMeas(ref XsVector norms)
        {
        }

        /// <summary>
        /// The values of the vector, or null when it holds none (always, here).
        /// </summary>
        public static double[] XsVectorToArray(XsVector vector)
        {
            return null;
        }

        public void Dispose()
        {
        }
    }
}
