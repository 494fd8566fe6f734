/*
 * A USBL beacon observation with a calibration flag and a sound speed. All its listed bases also
 * arrive through IUSBLRangeObs, so each member is implemented once.
 */
using System;
using Ixmebex.UID;

namespace Ixmebex.Observations
{
    ///<summary>
    ///The USBL Observation Range class.
    ///</summary>
    public interface IUSBLBeaconObs : IUSBLRangeObs, IRangeObs, IDataItem, IUSBLVectorObs, IUSBLPhaseDataObs
    {
        /// <summary>
        /// Determines whether the beacon is calibrated - or has a calibration measurement associated with it
        /// </summary>
        bool IsCalibrated { get; set; }

        double SoundSpeed { get; set; }
    }
}
