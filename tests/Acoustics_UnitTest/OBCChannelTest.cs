/*
 * Checks the OBC-band interrogate and reply channels returned by FrequencyChart.GetChannelsOfType:
 * channel totals, a uniform 2 ms pulse length, the pulse frequencies of each addressing range, the
 * reply frequency at each list position and the delays between pulses. Interrogate channels are
 * split by ChannelID into normal addressing (IDs up to 23), which sends two pulses, and enhanced
 * addressing (IDs above 23), which sends three. The enhanced range splits again at 212 according
 * to which frequency the third pulse uses. The spacing tests take expected delays from
 * GetNormalAddressingDelay and GetEnhancedAddressingDelay for each channel. Expected reply
 * frequencies come from m_nReplyFrequencies by position.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;

using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;

using System.Collections.Generic;
using System.Linq;

namespace Acoustics_UnitTest
{
   [TestClass]
   public class OBCChannelTest
   {
      /// <summary>
      /// Expected count of OBC interrogate channels; it also serves as the inclusive upper ID of
      /// the higher enhanced range.
      /// </summary>
      public const int TOTAL_OBC_INTERROGATE_CHANNEL = 401;
      /// <summary>
      /// Expected reply channel count, matching the nine entries of m_nReplyFrequencies.
      /// </summary>
      public const int TOTAL_OBC_REPLY_CHANNEL = 9;
      public const int PULSE_LENGTH_IN_MS = 2;

      /// <summary>
      /// Every checked interrogate channel starts with frequency 1 then 2. The third pulse is
      /// frequency 1 again for IDs 24 to 212 and frequency 3 for IDs above 212.
      /// </summary>
      public const int PULSE_FREQUENCY_1 = 35211;
      public const int PULSE_FREQUENCY_2 = 36764;
      public const int PULSE_FREQUENCY_3 = 33785;

      #region Test methods
      /// <summary>
      /// Asserts that exactly 401 interrogate channels exist in the OBC band.
      /// </summary>
      [TestMethod]
      public void CheckForTotalNumberOfInterrogateChannel()
      {
         //Arrange
         List<IChannel> enabledChannels = FrequencyChart.GetChannelsOfType( new System.Type[] { typeof( OBCInterrogateChannel ) } , Frequency_Band.OBC_BAND );

         //Assert
         Assert.AreEqual( TOTAL_OBC_INTERROGATE_CHANNEL , enabledChannels.Count , string.Format( "Expected number of interrogate channel: {0}, actual number: {1}" , TOTAL_OBC_INTERROGATE_CHANNEL , enabledChannels.Count ) );
      }

      /// <summary>
      /// Asserts that the OBC band holds 9 reply channels.
      /// </summary>
      [TestMethod]
      public void CheckForTotalNumberOfReplyChannel()
      {
         //Arrange
         List<IChannel> enabledChannels = FrequencyChart.GetChannelsOfType( new System.Type[] { typeof( OBCReplyChannel ) } , Frequency_Band.OBC_BAND );

         //Assert
         Assert.AreEqual( TOTAL_OBC_REPLY_CHANNEL , enabledChannels.Count , string.Format( "Expected number of interrogate channel: {0}, actual number: {1}" , TOTAL_OBC_REPLY_CHANNEL , enabledChannels.Count ) );
      }

      [TestMethod]
      public void CheckAllPulseLengthAreTwoMilliseconds()
      {
         // Arrange
         bool bCorrectPulseLength = true;
         // Only interrogate channels are fetched here, so reply channel pulse lengths are not
         // checked.
         List<IChannel> enabledChannels = FrequencyChart.GetChannelsOfType( new System.Type[] { typeof( OBCInterrogateChannel ) } , Frequency_Band.OBC_BAND );

         //Act
         foreach ( var channels in enabledChannels )
         {
            // Stops at the first channel whose PulseLengthMs differs from 2, so the failure
            // message cannot say which channel it was.
            if ( channels.PulseLengthMs != PULSE_LENGTH_IN_MS )
            {
               bCorrectPulseLength = false;
               break;
            }
         }

         //Assert
         Assert.IsTrue( bCorrectPulseLength , string.Format( "At least one channel hasn't got a pulse length of 2ms" ) );
      }

      [TestMethod]
      public void CheckNormalAddressingInterrogationPulses()
      {
         //Arrange
         bool bCorrectlyConfigured = true;
         // FindAll keeps the channels with IDs up to 23, the normal-addressing range.
         List<IChannel> enabledChannels = FrequencyChart.GetChannelsOfType( new System.Type[] { typeof( OBCInterrogateChannel ) } , Frequency_Band.OBC_BAND ).FindAll( Channels => Channels.ChannelID <= 23 ); ;

         //Act
         foreach ( var channels in enabledChannels )
         {
            // A channel fails unless it has exactly two frequencies, in the order pulse 1 then
            // pulse 2.
            if ( channels.FrequencyHz.Count != 2 || channels.FrequencyHz[ 0 ] != PULSE_FREQUENCY_1 || channels.FrequencyHz[ 1 ] != PULSE_FREQUENCY_2 )
            {
               // The flag is never set back to true, so once it is false the assert below fails on
               // this same channel.
               bCorrectlyConfigured = false;
            }

            // The message is built for every channel, not only for failing ones.
            string output = string.Format( "Address: {0}, Expected nb of pulses: 2 acutal nb of pulse {1}, Expected frequencies: {2} - {3} Actual frequencies: {4} - {5}" , channels.ChannelID , channels.FrequencyHz.Count , PULSE_FREQUENCY_1 , PULSE_FREQUENCY_2 , channels.FrequencyHz.Count > 0 ? channels.FrequencyHz[ 0 ].ToString() : "-" , channels.FrequencyHz.Count > 1 ? channels.FrequencyHz[ 1 ].ToString() : "-" );

            //Assert
            Assert.IsTrue( bCorrectlyConfigured , output );
         }
      }

      [TestMethod]
      public void CheckLowerEnhancedAddressingInterrogationPulses()
      {
         //Arrange
         bool bCorrectlyConfigured = true;
         // Lower enhanced range, IDs 24 to 212: each channel is expected to send three pulses at
         // frequency 1, then 2, then 1 again.
         List<IChannel> enabledChannels = FrequencyChart.GetChannelsOfType( new System.Type[] { typeof( OBCInterrogateChannel ) } , Frequency_Band.OBC_BAND ).FindAll( Channels => Channels.ChannelID > 23 && Channels.ChannelID <= 212 ); ;

         //Act
         foreach ( var channels in enabledChannels )
         {
            if ( channels.FrequencyHz.Count != 3 || channels.FrequencyHz[ 0 ] != PULSE_FREQUENCY_1 || channels.FrequencyHz[ 1 ] != PULSE_FREQUENCY_2 || channels.FrequencyHz[ 2 ] != PULSE_FREQUENCY_1 )
            {
               bCorrectlyConfigured = false;
            }

            string output = string.Format( "Address: {0}, Expected nb of pulses: 3 acutal nb of pulse {1}, Expected frequencies: {2} - {3} - {4} Actual frequencies: {5} - {6} - {7}" , channels.ChannelID , channels.FrequencyHz.Count , PULSE_FREQUENCY_1 , PULSE_FREQUENCY_2 , PULSE_FREQUENCY_1 , channels.FrequencyHz.Count > 0 ? channels.FrequencyHz[ 0 ].ToString() : "-" , channels.FrequencyHz.Count > 1 ? channels.FrequencyHz[ 1 ].ToString() : "-" , channels.FrequencyHz.Count > 2 ? channels.FrequencyHz[ 2 ].ToString() : "-" );

            //Assert
            Assert.IsTrue( bCorrectlyConfigured , output );
         }
      }

      [TestMethod]
      public void CheckHigherEnhancedAddressingInterrogationPulses()
      {
         //Arrange
         bool bCorrectlyConfigured = true;
         // Higher enhanced range, IDs 213 to 401: the third pulse moves to PULSE_FREQUENCY_3.
         List<IChannel> enabledChannels = FrequencyChart.GetChannelsOfType( new System.Type[] { typeof( OBCInterrogateChannel ) } , Frequency_Band.OBC_BAND ).FindAll( Channels => Channels.ChannelID > 212 && Channels.ChannelID <= TOTAL_OBC_INTERROGATE_CHANNEL ); ;

         //Act
         foreach ( var channels in enabledChannels )
         {
            if ( channels.FrequencyHz.Count != 3 || channels.FrequencyHz[ 0 ] != PULSE_FREQUENCY_1 || channels.FrequencyHz[ 1 ] != PULSE_FREQUENCY_2 || channels.FrequencyHz[ 2 ] != PULSE_FREQUENCY_3 )
            {
               bCorrectlyConfigured = false;
            }

            string output = string.Format( "Address: {0}, Expected nb of pulses: 3 acutal nb of pulse {1}, Expected frequencies: {2} - {3} - {4} Actual frequencies: {5} - {6} - {7}" , channels.ChannelID , channels.FrequencyHz.Count , PULSE_FREQUENCY_1 , PULSE_FREQUENCY_2 , PULSE_FREQUENCY_3 , channels.FrequencyHz.Count > 0 ? channels.FrequencyHz[ 0 ].ToString() : "-" , channels.FrequencyHz.Count > 1 ? channels.FrequencyHz[ 1 ].ToString() : "-" , channels.FrequencyHz.Count > 2 ? channels.FrequencyHz[ 2 ].ToString() : "-" );

            //Assert
            Assert.IsTrue( bCorrectlyConfigured , output );
         }
      }

      /// <summary>
      /// Compares each reply channel's first frequency with m_nReplyFrequencies at the same index.
      /// The check therefore depends on GetChannelsOfType returning the reply channels in the order
      /// of that array.
      /// </summary>
      [TestMethod]
      public void CheckReplyFrequencies()
      {
         //Arrange
         List<IChannel> enabledChannels = FrequencyChart.GetChannelsOfType( new System.Type[] { typeof( OBCReplyChannel ) } , Frequency_Band.OBC_BAND );

         //Act
         for ( int i = 0 ; i < enabledChannels.Count ; i++ )
         {
            // Assert.IsTrue(false, ...) fails at the first mismatch and reports its address with
            // the expected and actual frequencies.
            if ( enabledChannels[ i ].FrequencyHz[ 0 ] != m_nReplyFrequencies[ i ] )
            {
               Assert.IsTrue( false , string.Format( "Address: {0}, Frequency expected: {1}, Actual frequency: {2}" , enabledChannels[ i ].ChannelID , m_nReplyFrequencies[ i ] , enabledChannels[ i ].FrequencyHz[ 0 ] ) );
            }
         }
      }

      /// <summary>
      /// Checks the pulse-2 delay of every normal-addressing channel against
      /// GetNormalAddressingDelay.
      /// </summary>
      [TestMethod]
      public void CheckPulseSpacingsOnNormalAddressing()
      {
         var enabledChannels = FrequencyChart.GetChannelsOfType( new System.Type[] { typeof( OBCInterrogateChannel ) } , Frequency_Band.OBC_BAND ).FindAll( Channels => Channels.ChannelID <= 23 );

         foreach ( var channels in enabledChannels )
         {
            OBCInterrogateChannel obcChannel = channels as OBCInterrogateChannel;
            var list = obcChannel.InterrogationChannelListAndDelay;

            int nDelay = -1;

            // TryGetValue always assigns its out argument, so the -1 is overwritten with 0 when
            // key 2 is missing, and the message then shows an actual delay of 0.
            list.TryGetValue( 2, out nDelay );

            if ( nDelay != GetNormalAddressingDelay( obcChannel.ChannelID ) )
            {
               Assert.IsTrue( false , string.Format( "Address: {0}, Expected delay: {1}, Actual Delay: {2}" , obcChannel.ChannelID , GetNormalAddressingDelay( obcChannel.ChannelID ) , nDelay ) );
            }
         }
      }

      [TestMethod]
      public void CheckPulseSpacingsOnEnhancedAddressing()
      {
         // Every interrogate channel above ID 23 is checked, so one pair of formulas covers both
         // enhanced ranges.
         var enabledChannels = FrequencyChart.GetChannelsOfType( new System.Type[] { typeof( OBCInterrogateChannel ) } , Frequency_Band.OBC_BAND ).FindAll( Channels => Channels.ChannelID > 23 );

         foreach ( var channels in enabledChannels )
         {
            OBCInterrogateChannel obcChannel = channels as OBCInterrogateChannel;
            var list = obcChannel.InterrogationChannelListAndDelay;

            int nPrimaryDelay = -1;
            int nSecondaryDelay = -1;

            // Key 2 holds the primary (pulse-2) delay and key 3 the secondary (pulse-3) delay; a
            // missing key yields 0.
            list.TryGetValue( 2, out nPrimaryDelay );
            list.TryGetValue( 3, out nSecondaryDelay );

            // Index 0 holds the expected primary delay and index 1 the expected secondary delay.
            List<int> enhancedAddressing = GetEnhancedAddressingDelay( obcChannel.ChannelID );

            if ( nPrimaryDelay != enhancedAddressing[ 0 ] || nSecondaryDelay != enhancedAddressing[ 1 ] )
            {
               Assert.IsTrue( false , string.Format( "Address: {0}, Expected delay: Primary:{1} - Secondary:{2}, Actual Delay: Primary: {3} - Secondary: {4}" , obcChannel.ChannelID , enhancedAddressing[ 0 ] , enhancedAddressing[ 1 ] , nPrimaryDelay , nSecondaryDelay ) );
            }
         }
      }
      #endregion // Test Methods

      #region Public methods
      /// <summary>
      /// Expected pulse-2 delay for normal addressing is 55 plus 10 per channel, so ID 1 gives 65
      /// and ID 23 gives 285.
      /// </summary>
      public int GetNormalAddressingDelay( int nChannelID )
      {
         return 55 + 10 * nChannelID;
      }

      /// <summary>
      /// Returns [pulse-2 delay, pulse-3 delay] for an enhanced ID, both derived from the offset of
      /// the ID from channel 24.
      /// </summary>
      public List<int> GetEnhancedAddressingDelay( int nChannelID )
      {
         // The offset cycles through 0 to 20: ID 24 gives 70, ID 44 gives 270, and ID 45 wraps
         // back to 70.
         List<int> delays = new List<int> { 60 + 10 * ( ( nChannelID - 24 ) % 21 + 1 ) };

         // The block number is taken modulo 9, so the second delay restarts after 189 IDs: IDs 24
         // to 44 give 310, ID 212 (offset 188, block 8) gives 390, and ID 213 (block 9) wraps to
         // 310.
         int z = ( ( nChannelID - 24 ) / 21 ) % 9;
         delays.Add( 300 + 10 * ( z + 1 ) );
         return delays;
      }
      #endregion // Public Methods

      #region Variables
      /// <summary>
      /// Expected reply frequencies in list order; entry i is compared with the reply channel at
      /// position i, not looked up by ChannelID.
      /// </summary>
      public int[] m_nReplyFrequencies = { 37879, 39063, 40323, 41667, 43103, 44643, 46296, 47170, 48077 };
      #endregion // Variables
   }
}
