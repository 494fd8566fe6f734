/*
 * Looks up single wideband channels by enum value and band through
 * FrequencyChart.GetChannelFromEnum and asserts their first frequency. The checks show that one
 * enum value resolves to different frequencies in LOW_BAND and HIGH_BAND.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;

using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;


namespace Acoustics_UnitTest
{
   [TestClass]
   public class WidebandChannelTest
   {
      [TestMethod]
      public void CheckFrequencies()
      {
         // If the lookup returns any other type, the as cast gives null, and the FrequencyHz
         // access then throws instead of failing the assert.
         var channelLowBand = FrequencyChart.GetChannelFromEnum(ChannelEnumerate.WIDEBAND_LOW_BAND_139, Frequency_Band.LOW_BAND ) as WidebandChannel;
         Assert.AreEqual( 19500, channelLowBand.FrequencyHz[ 0 ] );

         // Same enum value as above, but in HIGH_BAND, where it is expected 5000 lower.
         var channelHighBand = FrequencyChart.GetChannelFromEnum( ChannelEnumerate.WIDEBAND_LOW_BAND_139 , Frequency_Band.HIGH_BAND ) as WidebandChannel;
         Assert.AreEqual( 14500 , channelHighBand.FrequencyHz[ 0 ] );

         var channelLowBand2 = FrequencyChart.GetChannelFromEnum( ChannelEnumerate.WIDEBAND_LOW_BAND_170 , Frequency_Band.LOW_BAND ) as WidebandChannel;
         Assert.AreEqual( 20500 , channelLowBand2.FrequencyHz[ 0 ] );

         var channelHighBand2 = FrequencyChart.GetChannelFromEnum( ChannelEnumerate.WIDEBAND_LOW_BAND_170 , Frequency_Band.HIGH_BAND ) as WidebandChannel;
         Assert.AreEqual( 15000 , channelHighBand2.FrequencyHz[ 0 ] );

         // A different enum value, 169, is expected to share 14500 in the high band with 139.
         var channelHighBand3 = FrequencyChart.GetChannelFromEnum( ChannelEnumerate.WIDEBAND_LOW_BAND_169 , Frequency_Band.HIGH_BAND ) as WidebandChannel;
         Assert.AreEqual( 14500 , channelHighBand3.FrequencyHz[ 0 ] );
      }
   }
}
