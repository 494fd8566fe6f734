/*
 * Requests a noise measurement with an NM telegram and turns each matching reply into a noise
 * observation broadcast through the transceiver. The reply must carry, in order: the wideband
 * noise, one or more D blocks each holding a three-digit division ratio and an in-band level, the
 * wideband level and gain, the narrowband gain, a closing bracket and a four-digit hex checksum.
 * Each D ratio becomes a band key by dividing 2500 by it. A parse error drops only the observation
 * for that match, and the reply still counts as decoded once the pattern matched.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;
namespace Ixmebex.DeviceManager.GDT.SOC
{  
  [Serializable()]
  public class NoiseMeasurement_Command : GDT_Command, IDisposable
  {
    public NoiseMeasurement_Command(Transceiver_GDT GDTTransceiver)
        : base(GDTTransceiver)
    {
      m_nTimeout = 10 * 1000;
    }

    #region IDisposable Members

    void IDisposable.Dispose()
    {
    }

    #endregion

    #region Overrides

    protected override void PublishCommandInformation()
    {
      PublishCommandEvent(DeviceEvents.GOT_NOISE_MEASUREMENT, "");
    }

    protected override string CreateCommand()
    {
      string sCommand = string.Empty;
      Transceiver_GDT gdtTransceiver = GetTransceiver();
      if (gdtTransceiver != null)
      {
        //This function will take 10+ seconds
        sCommand = m_DataFormatter.ByteStuff(string.Format("<NM;A{0}>", gdtTransceiver.GetCurrentSettings().Address), true);
      }

      return sCommand;
    }

    static Regex NMReplyParser = new Regex(@"[<|{](?<Command>NM);A(?<Address>\d+)WB(?<WidebandNoise>[0-9]*.?[0-9]+),(D(?<DivisionRatio>\d{3})(?<InBandNoisedB>[0-9]*.?[0-9]+),?)+WbLevel(?<WidebandLeveldB>-?[0-9]*.?[0-9]+)dB,WbGain(?<WidebandGaindB>[0-9]*.?[0-9]+)dB,NbGain(?<NarrowbandGaindB>\d*)[>|}](?<Checksum>[A-Fa-f0-9]{4})",
        RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

    protected override bool DecodeReply(string sReply)
    {
      //{NM;A12WB0.08,D17602.4,D06402.7,D09601.2,D12800.6,WbLevel23.1dB,WbGain45.1dB} STp
      bool bReplyDecoded = false;

      Transceiver_GDT gdtTransceiver = GetTransceiver();
      //If the string is empty the request has failed
      if (!string.IsNullOrEmpty(sReply))
      {
        if (NMReplyParser.IsMatch(sReply))
        {

          //Needed for 'D' for loop
          MatchCollection noiseMeasuremntMatches = NMReplyParser.Matches(sReply);
          foreach(Match noiseMeasurementMatch in noiseMeasuremntMatches)
          {
            // Any exception here is logged and skips only this match's observation. One example is
            // the int.Parse of an empty NbGain value, which the pattern allows.
            try
            {
              //Create the observation
              INoiseMeasurmentObs noiseMeasuremntObs = new NoiseMeasurmentObs();
              //Set the Wideband Noise Value
              noiseMeasuremntObs.WidebandNoisedB =
                  Double.Parse(noiseMeasurementMatch.Groups["WidebandNoise"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
              //Set the Wideband Noise Level
              noiseMeasuremntObs.WidebandLeveldB =
                  Double.Parse(noiseMeasurementMatch.Groups["WidebandLeveldB"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
              //Set the Wideband Gain
              noiseMeasuremntObs.WidebandGaindB =
                  Double.Parse(noiseMeasurementMatch.Groups["WidebandGaindB"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
              //Set the Narrowband Gain - GUI cannot handle double due to previous GCA include no decimal point
              noiseMeasuremntObs.NarrowBandGaindB =
                  int.Parse(noiseMeasurementMatch.Groups["NarrowbandGaindB"].ToString());

              //Set the Division Data
              CaptureCollection divisionRatioCaptures = noiseMeasurementMatch.Groups["DivisionRatio"].Captures;
              // The D group repeats, so Captures holds one entry per D block, with ratio and level
              // kept in step. 'D17602.4' gives ratio '176' and level '02.4'.
              CaptureCollection inBandNoiseCaptures = noiseMeasurementMatch.Groups["InBandNoisedB"].Captures;

              //Create empty in band noise dictionary
              Dictionary<double, double> inBandNoise = new Dictionary<double, double>();
              for (int i = 0; i != divisionRatioCaptures.Count; i++)
              {
                int SampleRate = int.Parse(divisionRatioCaptures[i].ToString());

                // Ratio 176 gives 2500.0 / 176, about 14.2. Ratio 064 gives 39.0625, and 128 gives
                // 19.53125. A ratio of 000 gives positive infinity rather than an exception.
                double kHzBand = 2500.0 / SampleRate;

                double value = Double.Parse(inBandNoiseCaptures[i].ToString(), System.Globalization.CultureInfo.InvariantCulture);
                // Add throws on a repeated ratio. That lands in the catch below and drops the
                // whole observation for this match.
                inBandNoise.Add(kHzBand, value);
              }
              //Assign the in band noise data
              noiseMeasuremntObs.NoiseMeasurementData = inBandNoise;

              List<IDataItem> lstObservations = new List<IDataItem>
              {
                noiseMeasuremntObs
              };

              //Store the observation
              gdtTransceiver.BroadcastObservations(new DeviceObservationEventArgs(lstObservations));
            }
            catch (Exception e)
            {
              // {NM;A10WB062.12719,D17615.49956,D06414.43094,D09612.02199,D12810.19437,WbLevel124.62834dB,WbGain45.04824dB} UJ
              // {NM;A10WB049.05566,D17608.20471,D06422.60057,D09623.08346,D12819.75950,WbLevel111.56682dB,WbGain45.04824dB} WV
              // Failing due to rounded values.
              WindowsEvent.Log(e.ToString());
            }
          }
          // Set once the pattern matched, whatever happened to the individual observations.
          bReplyDecoded = true;
        }
      }

      return bReplyDecoded;
    }
    #endregion
  }
}
