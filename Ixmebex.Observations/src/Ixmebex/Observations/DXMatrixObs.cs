/*
 * Holds six bias values on top of the shared DataItem record: three for the gyro axes and three
 * for the accelerometer axes. It renders them as readable text, a CSV header or a CSV row. The
 * two-argument ToString picks the form from its type string and always puts the base record's own
 * text for that form first.
 */
using System;
using Ixmebex.Helpers;
using Ixmebex.UID;

namespace Ixmebex.Observations
{
    [Serializable]
    public class DXMatrixObs : DataItem, IDXMatrixObs
    {
        public DXMatrixObs()
            : base(new DXMatrixObsUID())
        {

        }

        /// <summary>
        /// Passes every identifier and the timestamp straight to DataItem; the six bias properties
        /// keep the double default of zero until a caller sets them.
        /// </summary>
        public DXMatrixObs(DXMatrixObsUID ObsUID, BaseUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID, InstrumentTime timestamp)
            : base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp)
        {

        }

        public double BiasGyroX { get; set; }
        public double BiasGyroY { get; set; }
        public double BiasGyroZ { get; set; }
        public double BiasAccelX { get; set; }
        public double BiasAccelY { get; set; }
        public double BiasAccelZ { get; set; }

        #region overrides

        public override string ToString(CommonTime commonTime)
        {
            return String.Format("DXMatrix(BiasGyroX={0}, BiasGyroY={1}, BiasGyroZ={2} BiasAccelX={3}, BiasAccelY={4}, BiasAccelZ={5} DataItem={6})",
                 BiasGyroX, BiasGyroY, BiasGyroZ, BiasAccelX, BiasAccelY, BiasAccelZ, base.ToString(commonTime));
        }

        public override string ToString(string type, CommonTime commonTime)
        {
            string retVal = "";
            if (type == "csvheader")
            {
                // The header names and the row values below list the biases in the same order,
                // gyro X to Z then accel X to Z, so each column label sits over its value.
                retVal = String.Format("DXMatrix,{0},BiasGyroX,BiasGyroY,BiasGyroZ,BiasAccelX,BiasAccelY,BiasAccelZ", base.ToString("csvheader", commonTime));
            }
            else if (type == "csv")
            {
                retVal = String.Format("DXMatrix,{0},{1},{2},{3},{4},{5},{6}",
                    base.ToString("csv", commonTime), BiasGyroX, BiasGyroY, BiasGyroZ, BiasAccelX, BiasAccelY, BiasAccelZ);
            }
            else
            {
                // Any type other than the exact, case-sensitive strings "csvheader" and "csv",
                // such as "CSV" or null, falls back to the readable form.
                retVal = ToString(commonTime);
            }
            return retVal;
        }

       

        #endregion overrides

    }
}
