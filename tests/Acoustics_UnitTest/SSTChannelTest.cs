/*
 * Checks the low-band SST reply and interrogate channels returned by
 * FrequencyChart.GetChannelsOfType against expected values held in SSTChannelParameters. That
 * static class holds the channel totals, the ID limits that split interrogate channels into a
 * standard range and enhanced ranges, the pulse-number keys, and dictionaries of expected
 * frequencies keyed by channel ID. Its static constructor fills the dictionaries once, before any
 * test reads them. Each test fetches its channel list afresh, casts each IChannel to its concrete
 * type and compares a frequency, or an entry of InterrogationChannelListAndDelay, with a stored or
 * computed value. The tests therefore share nothing but these tables and can run in any order.
 */
using System.Collections.Generic;

using Microsoft.VisualStudio.TestTools.UnitTesting;

using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;


namespace Acoustics_UnitTest
{
   public static class SSTChannelParameters
   {
      /// <summary>
      /// Expected count of low-band SST reply channels, which equals the number of entries in
      /// _REPLY_FREQUENCY_DICTIONARY (IDs 1 to 16).
      /// </summary>
      public static readonly int _TOTAL_SST_REPLY_CHANNELS = 16;
      public static readonly int _TOTAL_SST_INTERROGATE_CHANNELS = 410;
      /// <summary>
      /// Inclusive upper channel IDs: IDs 1 to 32 are checked with the standard-range delay formula
      /// and IDs 33 to 221 with the first enhanced formula; _ENHANCED_INTERROGATE_RANGE_2 equals
      /// the interrogate channel total.
      /// </summary>
      public static readonly int _STANDARD_INTERROGATE_RANGE = 32;
      public static readonly int _ENHANCED_INTERROGATE_RANGE_1 = 221;
      public static readonly int _ENHANCED_INTERROGATE_RANGE_2 = 410;
      /// <summary>
      /// Pulse numbers used as keys into InterrogationChannelListAndDelay, whose values are the
      /// delays the spacing tests check; only keys 2 and 3 are looked up.
      /// </summary>
      public static readonly int _FIRST_PULSE = 1;
      public static readonly int _SECOND_PULSE = 2;
      public static readonly int _THIRD_PULSE = 3;
      /// <summary>
      /// Composite format for spacing failures, filled as {0} channel ID, {1} pulse key, {2} delay
      /// read from the channel and {3} delay computed by the test.
      /// </summary>
      public static readonly string _FREQUENCY_SPACING_OUTPUT = "Channel {0} - Frequency {1} channel spacing is {2}. Test Calculation = {3}";
      public static readonly Dictionary<int, int> _INTERROGATE_FREQUENCY_DICTIONARY = new Dictionary<int, int>();
      /// <summary>
      /// Expected reply frequency per reply channel ID, compared directly with FrequencyHz[0]. A
      /// ChannelID with no entry makes the indexer throw KeyNotFoundException, which fails the
      /// test.
      /// </summary>
      public static readonly Dictionary<int, int> _REPLY_FREQUENCY_DICTIONARY = new Dictionary<int, int>();

      /// <summary>
      /// Runs once before any static member is first used, so the dictionaries are filled before a
      /// test indexes them. Add throws on a duplicate key, so each ID may appear only once.
      /// </summary>
      static SSTChannelParameters()
      {
         _INTERROGATE_FREQUENCY_DICTIONARY.Add( 1, 22522 );
         _INTERROGATE_FREQUENCY_DICTIONARY.Add( 2, 23809 );
         _INTERROGATE_FREQUENCY_DICTIONARY.Add( 3, 21186 );

         _REPLY_FREQUENCY_DICTIONARY.Add( 1, 26882 );
         _REPLY_FREQUENCY_DICTIONARY.Add( 2, 27474 );
         _REPLY_FREQUENCY_DICTIONARY.Add( 3, 28089 );
         _REPLY_FREQUENCY_DICTIONARY.Add( 4, 28735 );
         _REPLY_FREQUENCY_DICTIONARY.Add( 5, 29411 );
         _REPLY_FREQUENCY_DICTIONARY.Add( 6, 30120 );
         _REPLY_FREQUENCY_DICTIONARY.Add( 7, 30864 );
         _REPLY_FREQUENCY_DICTIONARY.Add( 8, 31645 );
         _REPLY_FREQUENCY_DICTIONARY.Add( 9, 32467 );
         _REPLY_FREQUENCY_DICTIONARY.Add( 10, 27174 );
         _REPLY_FREQUENCY_DICTIONARY.Add( 11, 27778 );
         _REPLY_FREQUENCY_DICTIONARY.Add( 12, 28409 );
         _REPLY_FREQUENCY_DICTIONARY.Add( 13, 29070 );
         _REPLY_FREQUENCY_DICTIONARY.Add( 14, 29762 );
         _REPLY_FREQUENCY_DICTIONARY.Add( 15, 30488 );
         _REPLY_FREQUENCY_DICTIONARY.Add( 16, 31250 );
      }
   }

   [TestClass]
   public class SSTChannelTest
   {
      #region Test methods
      /// <summary>
      /// Fetches every low-band SST reply channel and asserts that its first frequency equals the
      /// dictionary entry for its ChannelID; for example, channel 10 must report 27174.
      /// </summary>
      [TestMethod]
      public void CheckReplyChannelFrequencies()
      {
         int nNumberOfReplyChannels = SSTChannelParameters._TOTAL_SST_REPLY_CHANNELS;
         List<IChannel> enabledChannels = FrequencyChart.GetChannelsOfType( new System.Type[] { typeof( SSTReplyChannel ) } , Frequency_Band.LOW_BAND );

         foreach ( var channels in enabledChannels )
         {
            // The as cast yields null for any other type, which would throw on the next line. The
            // next line therefore depends on the list holding only the one type requested.
            SSTReplyChannel sstChannel = channels as SSTReplyChannel;

            Assert.IsTrue( sstChannel.FrequencyHz[ 0 ] == SSTChannelParameters._REPLY_FREQUENCY_DICTIONARY[ sstChannel.ChannelID ] ,
               string.Format( "Expected reply frequency = {0}kHz, Actual frequency {1}kHz" , SSTChannelParameters._REPLY_FREQUENCY_DICTIONARY[ sstChannel.ChannelID ] , sstChannel.FrequencyHz[ 0 ] ) );
         }
      }

      /// <summary>
      /// Asserts that exactly 410 interrogate channels come back for the low band.
      /// </summary>
      [TestMethod]
      public void CheckForCorrectNumberOfInterrogateChannels()
      {
         List<IChannel> enabledChannels = FrequencyChart.GetChannelsOfType( new System.Type[] { typeof( SSTInterrogateChannel ) } , Frequency_Band.LOW_BAND );

         Assert.IsTrue( SSTChannelParameters._TOTAL_SST_INTERROGATE_CHANNELS == enabledChannels.Count,
            string.Format( "Expected {0} channels, {1} returned." , SSTChannelParameters._TOTAL_SST_INTERROGATE_CHANNELS , enabledChannels.Count ) );
      }

      /// <summary>
      /// Same count check for reply channels, expecting 16.
      /// </summary>
      [TestMethod]
      public void CheckForCorrectNumberOfReplyChannels()
      {
         List<IChannel> enabledchannels = FrequencyChart.GetChannelsOfType( new System.Type[] { typeof( SSTReplyChannel ) } , Frequency_Band.LOW_BAND );

         Assert.IsTrue( SSTChannelParameters._TOTAL_SST_REPLY_CHANNELS == enabledchannels.Count,
            string.Format( "Expected {0} channels, {1} returned." , SSTChannelParameters._TOTAL_SST_REPLY_CHANNELS , enabledchannels.Count ) );
      }

      /// <summary>
      /// Checks the second-pulse delay of interrogate channels with IDs 1 to 32; higher IDs are
      /// skipped here.
      /// </summary>
      [TestMethod]
      public void CheckChannelSpacing_NormalRange()
      {
         List<IChannel> enabledchannels = FrequencyChart.GetChannelsOfType( new System.Type[] { typeof( SSTInterrogateChannel ) } , Frequency_Band.LOW_BAND );

         foreach ( var channels in enabledchannels )
         {
            SSTInterrogateChannel sstChannel = channels as SSTInterrogateChannel;

            var list = sstChannel.InterrogationChannelListAndDelay;

            if ( sstChannel.ChannelID <= SSTChannelParameters._STANDARD_INTERROGATE_RANGE )
            {
               // The expected delay grows by 10 per channel: channel 1 gives 75 and channel 32
               // gives 385.
               int calc_delay = 65 + 10 * sstChannel.ChannelID;

               // Only the entry keyed by the second pulse is asserted. A channel with no such key
               // passes without any assertion.
               foreach ( var item in list )
               {
                  if ( item.Key == SSTChannelParameters._SECOND_PULSE )
                  {
                     Assert.IsTrue( item.Value == calc_delay ,
                        string.Format( SSTChannelParameters._FREQUENCY_SPACING_OUTPUT , sstChannel.ChannelID , item.Key , item.Value , calc_delay ) );
                  }
               }
            }
         }
      }

      /// <summary>
      /// Checks channels 33 to 221, where each ID maps to a pair of delays for pulses 2 and 3: the
      /// pulse-2 delay cycles through 21 steps while the pulse-3 delay holds one value per cycle.
      /// </summary>
      [TestMethod]
      public void CheckChannelSpacing_EnhancedRange1()
      {
         var enabledchannels = FrequencyChart.GetChannelsOfType( new System.Type[] { typeof( SSTInterrogateChannel ) } , Frequency_Band.LOW_BAND );

         foreach ( var channels in enabledchannels )
         {
            SSTInterrogateChannel sstChannel = channels as SSTInterrogateChannel;

            var list = sstChannel.InterrogationChannelListAndDelay;

            if ( sstChannel.ChannelID > SSTChannelParameters._STANDARD_INTERROGATE_RANGE && sstChannel.ChannelID <= SSTChannelParameters._ENHANCED_INTERROGATE_RANGE_1 )
            {
               foreach ( var item in list )
               {
                  if ( item.Key == SSTChannelParameters._SECOND_PULSE )
                  {
                     // The offset from channel 33 is taken modulo 21, so this delay runs from 70
                     // to 270: channel 33 gives 70, channel 53 gives 270, and channel 54 wraps
                     // back to 70.
                     int calc_delay = 60 + 10 * ( ( sstChannel.ChannelID - SSTChannelParameters._STANDARD_INTERROGATE_RANGE - 1 ) % 21 + 1 );

                     Assert.IsTrue( item.Value == calc_delay ,
                        string.Format( SSTChannelParameters._FREQUENCY_SPACING_OUTPUT , sstChannel.ChannelID , item.Key , item.Value , calc_delay ) );
                  }
                  else if ( item.Key == SSTChannelParameters._THIRD_PULSE )
                  {
                     // Integer division counts completed blocks of 21, so the pulse-3 delay rises
                     // by 10 per block: channels 33 to 53 give 310, channels 54 to 74 give 320,
                     // and channel 221 (offset 188, block 8) gives 390.
                     int calc_delay = 300 + 10 * ( ( sstChannel.ChannelID - SSTChannelParameters._STANDARD_INTERROGATE_RANGE - 1 ) / 21 + 1 );

                     Assert.IsTrue( item.Value == calc_delay ,
                        string.Format( SSTChannelParameters._FREQUENCY_SPACING_OUTPUT , sstChannel.ChannelID , item.Key , item.Value , calc_delay ) );
                  }
               }
            }
         }
      }

      /// <summary>
      /// Checks channels 222 to 410, which take the delays of the first enhanced range with pulses 2
      /// and 3 swapped: the pulse-3 delay cycles through 21 steps while the pulse-2 delay holds one
      /// value per cycle.
      /// </summary>
      [TestMethod]
      public void CheckChannelSpacing_EnhancedRange2()
      {
         var enabledchannels = FrequencyChart.GetChannelsOfType( new System.Type[] { typeof( SSTInterrogateChannel ) } , Frequency_Band.LOW_BAND );

         foreach ( var channels in enabledchannels )
         {
            SSTInterrogateChannel sstChannel = channels as SSTInterrogateChannel;

            var list = sstChannel.InterrogationChannelListAndDelay;

            if ( sstChannel.ChannelID > SSTChannelParameters._ENHANCED_INTERROGATE_RANGE_1 && sstChannel.ChannelID <= SSTChannelParameters._ENHANCED_INTERROGATE_RANGE_2 )
            {
               foreach ( var item in list )
               {
                  if ( item.Key == SSTChannelParameters._THIRD_PULSE )
                  {
                     // The offset from channel 222 is taken modulo 21, so this delay runs from 70
                     // to 270: channel 222 gives 70, channel 242 gives 270, and channel 243 wraps
                     // back to 70.
                     int calc_delay = 60 + 10 * ( ( sstChannel.ChannelID - SSTChannelParameters._ENHANCED_INTERROGATE_RANGE_1 - 1 ) % 21 + 1 );

                     Assert.IsTrue( item.Value == calc_delay ,
                        string.Format( SSTChannelParameters._FREQUENCY_SPACING_OUTPUT , sstChannel.ChannelID , item.Key , item.Value , calc_delay ) );
                  }
                  else if ( item.Key == SSTChannelParameters._SECOND_PULSE )
                  {
                     // Steps by 10 for each completed block of 21 IDs from 222: channels 222 to
                     // 242 give 310, and channel 410 (offset 188, block 8) gives 390.
                     int calc_delay = 300 + 10 * ( ( sstChannel.ChannelID - SSTChannelParameters._ENHANCED_INTERROGATE_RANGE_1 - 1 ) / 21 + 1 );

                     Assert.IsTrue( item.Value == calc_delay ,
                        string.Format( SSTChannelParameters._FREQUENCY_SPACING_OUTPUT , sstChannel.ChannelID , item.Key , item.Value , calc_delay ) );
                  }
               }
            }
         }
      }
      #endregion // Test Methods
   }
}
