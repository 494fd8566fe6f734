/*
 * Keeps one shared catalogue of acoustic channels and answers lookups against it: which
 * interrogate channels an address may use, which reply channel answers a given interrogate
 * channel, and which channel matches a set of frequencies and delays. The static constructor reads
 * a setting, builds the channel and type lists and then fills the navigation reply table, which
 * filters the finished channel list, so that order has to hold. Most lookups scan the list in
 * order and return the first match, or null when nothing matches. The common interrogate lookups
 * store their results in static per-address caches that later calls hand back unchanged.
 */
#pragma warning disable 1591
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.ApplicationSettings;




namespace Ixmebex.Acoustics
{
  ///------------------------------------------------------------------
  /// <summary>Provides a list of all channels across MF and HF, and generates ChannelType lists and IDs.
  /// This is probably the main purpose of IAcoustics, other than just its TAT files.  This needs the
  /// MF and HF frequency lists as its input, they are divided into families and generate individual
  /// channels.  Individual channels have ChannelTypes, IDs, serial numbers (hardcoded in some cases
  /// and generated from the frequency list in others).  Full gamut of filter options provided, such as
  /// small base / large base, sotfware license based and hardware pools, application where used, frequency,
  /// rail, range ordered lists all available.</summary>
  ///------------------------------------------------------------------
  [Serializable]
  public static partial class FrequencyChart
  {
    #region"private members"

    /// <summary>
    /// Opened once, when the type is first used; the static constructor reads its settings from it.
    /// </summary>
    private static ApplicationSerializer s__ApplicationSettings = ApplicationSerializer.Open(false);
    /// <summary>
    /// Set from the DeviceManager/AllowHPR300Channels setting, which defaults to "false"; text that
    /// Convert.ToBoolean cannot parse throws inside the static constructor, so the type fails to
    /// initialise.
    /// </summary>
    private static bool s__bAllowHPR300Channels = false;
    /// <summary>
    /// Maps each of the sixteen NAV100 interrogate channels to its group of reply channels; it is
    /// filled only by SetupWidebandNavChannels and never changed afterwards.
    /// </summary>
    private static readonly Dictionary<ChannelEnumerate, List<IChannel>> s__NavReplyChannelDictionary = new Dictionary<ChannelEnumerate, List<IChannel>>();

    // These static dictionaries are added to over time, which means the list of channels they were queried against
    // had to also be static. Since changing them after content has been added to some of them is problematic, most
    // recently for AUV: since the channel lists and their changed over time for AUV, to retain static members that
    // require user selection which will not change channel lists, we either need to disable caching entirely in those
    // cases, by passing a flag to GetChannelsFromTypeAndAddress, or we need to use a concurrent dictionary from
    // System.Collections.Concurrent so we can avoid creating duplicate entries.
    private static Dictionary<int, List<IChannel>> s__CommonInterrogateForAddressCache = new Dictionary<int, List<IChannel>>();
    /// <summary>
    /// Per-address cache for GetLMFCommonInterrogateForAddress; the key is the raw address, not the
    /// rounded block start.
    /// </summary>
    private static Dictionary<int, List<IChannel>> s__LMFCommonInterrogateForAddressCache = new Dictionary<int, List<IChannel>>();
    private static Dictionary<int, List<IChannel>> s__SST6CommonInterrogateForAddressCache = new Dictionary<int, List<IChannel>>();
    /// <summary>
    /// Keyed by a channel type together with a frequency band.
    /// </summary>
    private static Dictionary<ChannelTypeAndBandPair, List<IChannel>> s__ChannelOfTypeCache = new Dictionary<ChannelTypeAndBandPair, List<IChannel>>();
    // for GetChannelsFromTypeAndAddress:  thread-safe means of storing retrieved lists of channels of type in s__ChannelsOfTypeAndChannelCache
    private static ConcurrentDictionary<Tuple<Type, int, Frequency_Band>, List<IChannel>> s__ChannelsOfTypeAndChannelCache = new ConcurrentDictionary<Tuple<Type, int, Frequency_Band>, List<IChannel>>();
    /// <summary>
    /// Keyed by a channel type and an integer.
    /// </summary>
    private static Dictionary<Tuple<Type, int>, List<IChannel>> s__ChannelsOfTypeAndFamilyCache = new Dictionary<Tuple<Type, int>, List<IChannel>>();

    /// <summary>
    /// Keyed by signal type.
    /// </summary>
    private static readonly Dictionary<SignalType, List<IChannel>> s__BasicNavChannelCache = new Dictionary<SignalType, List<IChannel>>();
    /// <summary>
    /// Keyed by signal type, like the cache above it.
    /// </summary>
    private static Dictionary<SignalType, List<IChannel>> s__NavigationChannelListCache = new Dictionary<SignalType, List<IChannel>>();

    private static Regex m_NodalChannelRegex;
    private static Regex m_StandardChannelRegex;
    private static Regex m_NavigationChannelRegex;

    ///-----------------------------------------------------------------------
    /// <summary>Contains list of all MF & LMF ChannelTypes with all of their values.  This is
    /// the main location for all ChannelID and serial pairings</summary>
    ///-----------------------------------------------------------------------
    private static List<IChannel> m_ChannelList = null;

    ///-----------------------------------------------------------------------
    /// <summary>Contains list of all MF & LMF ChannelTypes with all of their values.  This is
    /// the main location for all ChannelID and serial pairings</summary>
    ///-----------------------------------------------------------------------
    private static List<Type> m_ChannelTypeList = null;
    #endregion

    #region"constructors"

    /// <summary>
    /// Runs once, before the first use of any member, so every method below can rely on the lists
    /// and the navigation table already being built.
    /// </summary>
    static FrequencyChart()
    {
      #region"Regex set up"

      s__bAllowHPR300Channels = Convert.ToBoolean( s__ApplicationSettings.GetSettingsData( "DeviceManager", "AllowHPR300Channels", "false" ) );

      if( null == m_StandardChannelRegex )
      {
        // Captures one of four type codes after "IXMEBEX_", then a two-digit Family and a
        // two-digit ChannelCode; "IXMEBEX_CIS0312" gives Family 03 and ChannelCode 12. The pattern
        // is not anchored, so it also matches inside a longer string.
        m_StandardChannelRegex = new Regex( @"IXMEBEX_(?<ChannelType>CIS|IIS|CRS|IRS)(?<Family>\d\d)(?<ChannelCode>\d\d)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant );
      }

      if( null == m_NodalChannelRegex )
      {
        // GroupInt is optional: for "IXMEBEX_UIS12" the regex first tries GroupInt=12, then
        // backtracks when GeneralRep cannot match, and ends with an empty GroupInt and
        // GeneralRep=12.
        m_NodalChannelRegex = new Regex( @"IXMEBEX_(?<ChannelType>UIS|GIS|GRS|URS)(?<GroupInt>\d\d)?(?<GeneralRep>\d\d)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant );
      }

      if( null == m_NavigationChannelRegex )
      {
        // Channel takes every digit in a row and the "_Basic" suffix is optional, so
        // "IXMEBEX_NAV100_Basic" and "IXMEBEX_NAV100" both capture 100.
        m_NavigationChannelRegex = new Regex( @"IXMEBEX_(?<ChannelType>NAV)(?<Channel>\d+)(_Basic)?", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant );
      }
      #endregion

      #region"List set up"

      if( m_ChannelList == null && m_ChannelTypeList == null )
      {
        m_ChannelList = new List<IChannel>();
        m_ChannelTypeList = new List<Type>();

        if( m_ChannelList != null )
        {
          // Builds the channel list before the type list; SetupWidebandNavChannels below reads the
          // channel list, so both must finish before it runs.
          GenerateFrequencyList();
          GenerateChannelTypeList();
        }
      }
      #endregion


      // Must come last, because the navigation groups are cut from the channel list built above;
      // running it a second time would throw, since Dictionary.Add rejects keys that are already
      // present.
      SetupWidebandNavChannels();
    }
    #endregion

    #region"tat frequency generation"

    /// <summary>
    /// Returns a new list holding the common interrogate channels for the address followed by the
    /// one individual interrogate channel; when no individual channel exists, a null entry is
    /// appended. Copying into a new list keeps callers from changing the cached common list.
    /// </summary>
    public static List<IChannel> GetPossibleInterrogateChannelsForAddress(int nAddress, Frequency_Band freqBand)
    {
      List<IChannel> possibleChannels = new List<IChannel>();

      possibleChannels.AddRange(GetCommonInterrogateForAddress(nAddress, freqBand));
      possibleChannels.Add(GetIndividualInterrogateChannelForAddress(nAddress, freqBand));

      return possibleChannels;
    }


    /// <summary>
    /// Scans the MF SST interrogate channels and returns the first whose channel/delay dictionary
    /// equals the argument. SequenceEqual compares the pairs position by position as each
    /// dictionary enumerates them, so the same entries in a different order do not match. Returns
    /// null when nothing matches.
    /// </summary>
    public static IChannel GetVLCTChannelFromInterFrequencyDelay(Dictionary<int, int> interFrequencyChannelAndDelayList)
    {
      IChannel vlctChannel = null;
      List<IChannel> SSTChannels = GetChannelsOfType( new Type[] { typeof( SSTInterrogateChannel ) }, Frequency_Band.MF );

      for( int i = 0; i < SSTChannels.Count; i++ )
      {
        SSTInterrogateChannel sstChannel = SSTChannels[i] as SSTInterrogateChannel;
        if( null != sstChannel )
        {
          if(sstChannel.InterrogationChannelListAndDelay.SequenceEqual( interFrequencyChannelAndDelayList ))
          {
            vlctChannel = sstChannel;
            break;
          }
        }
      }

      return vlctChannel;
    }

    /// <summary>
    /// Turns frequency ids 1, 2 and 3 into OBC interrogate frequencies F1, F2 and F3 in the order
    /// given and silently skips any other id; ids {2, 1} give [F2, F1]. A channel matches only if
    /// both its delay dictionary and its FrequencyHz sequence are equal in that order. Returns null
    /// when nothing matches.
    /// </summary>
    public static IChannel GetOBCChannelFromInterFrequencyDelay(Dictionary<int, int> interFrequencyChannelAndDelayList, List<int> frequencyIds)
    {
      IChannel obcChannel = null;
      List<int> frequency = new List<int>();
      List<IChannel> OBCChannels = GetChannelsOfType( new Type[] { typeof( OBCInterrogateChannel ) }, Frequency_Band.LF );

      foreach(int frequencyId in frequencyIds)
      {
        if(1 == frequencyId)
          frequency.Add(OBCFrequencyList.InterrogateF1);
        else if(2 == frequencyId)
          frequency.Add(OBCFrequencyList.InterrogateF2);
        else if(3 == frequencyId)
          frequency.Add(OBCFrequencyList.InterrogateF3);
      }

      foreach( IChannel channel in OBCChannels )
      {
        OBCInterrogateChannel obcChannel2 = channel as OBCInterrogateChannel;

        if (null != obcChannel2 && obcChannel2.InterrogationChannelListAndDelay.SequenceEqual(interFrequencyChannelAndDelayList)
          && obcChannel2.FrequencyHz.SequenceEqual(frequency))
        {
          obcChannel = obcChannel2;
          break;
        }
      }

      return obcChannel;
    }

    /// <summary>
    /// Returns an empty sequence for null input and for any channel type other than the three
    /// wideband types tested. ChannelType is compared by exact equality, so subclasses of these
    /// types also get an empty result.
    /// </summary>
    public static IEnumerable<IChannel> GetReplyChannelFromInterrogate( IChannel iChannel , int nAddress, bool bAdvanced )
    {
      List<IChannel> ReplyChannels = new List<IChannel>();

      if (iChannel == null)
        return ReplyChannels;
      //common to individual.
      //navigation to navigation.
      if( iChannel.ChannelType == typeof( WidebandIndividualInterrogateChannel ) )
        ReplyChannels.Add(GetCommonReplyChannelForAddress(nAddress, iChannel.Band));
      else if(iChannel.ChannelType == typeof(WidebandCommonInterrogateChannel))
        ReplyChannels.Add( GetIndividualReplyChannelForAddress(nAddress, iChannel.Band));
      else if( iChannel.ChannelType == typeof( WidebandNavigationChannel ) )
        ReplyChannels.AddRange( GetNavigationsChannelsFromInterogate( iChannel.ChannelEnum, bAdvanced ) );

      return ReplyChannels;
    }

    /// <summary>
    /// Returns true when the interrogate channel has no entry in the navigation table or when the
    /// reply is not in its group, and false only when the reply appears in the group. The loop does
    /// not stop at the first hit, which leaves the result unchanged.
    /// </summary>
    public static bool IsAdvancedNavigationSignals(ChannelEnumerate eInterrogate, ChannelEnumerate eReply)
    {
      if ( !s__NavReplyChannelDictionary.ContainsKey(eInterrogate) )
        return true;

      bool bIsAdvanced = true;
      
      for(int i = 0; i < s__NavReplyChannelDictionary[eInterrogate].Count; ++i)
      {
        if(s__NavReplyChannelDictionary[eInterrogate][i].ChannelEnum == eReply)
          bIsAdvanced = false;
      }

      return bIsAdvanced;
    }

    /// <summary>
    /// With the flag set, the first Advanced or Mixed channel with the given ID in list order is
    /// returned; without it, the last basic navigation (IFMNCIS or IFMNIRS) or Mixed channel with
    /// that ID. With no match it returns the value cast from -1, which callers must check for.
    /// </summary>
    public static ChannelEnumerate GetNavigationChannelFromIndex(int nIndex, bool bGetAdvancedChannels)
    {
      ChannelEnumerate channelEnumerate = (ChannelEnumerate)(-1);

      if(bGetAdvancedChannels)
      {
        for (int i = 0; i < m_ChannelList.Count; ++i)
        {
          if (m_ChannelList[i].ChannelID == nIndex)
          {
            if (m_ChannelList[i].SignalType == SignalType.Advanced || m_ChannelList[i].SignalType == SignalType.Mixed)
            {
              channelEnumerate = m_ChannelList[i].ChannelEnum;
              break;
            }
          }
        }
      }
      else
      {
        for (int i = m_ChannelList.Count - 1; i >= 0; --i)
        {
          if (m_ChannelList[i].ChannelID == nIndex)
          {
            if (m_ChannelList[i].SignalType == SignalType.IFMNCIS || m_ChannelList[i].SignalType == SignalType.IFMNIRS || m_ChannelList[i].SignalType == SignalType.Mixed)
            {
              channelEnumerate = m_ChannelList[i].ChannelEnum;
              break;
            }
          }
        }
      }

      return channelEnumerate;
    }

    /// <summary>
    /// Always returns a new list, so callers may change it without touching the navigation table.
    /// With bAdvanced, or for an interrogate channel outside the table, the result is every MF
    /// wideband navigation channel; otherwise it is the group mapped to that channel.
    /// </summary>
    public static List<IChannel> GetNavigationsChannelsFromInterogate( ChannelEnumerate eChannelEnum, bool bAdvanced )
    {
      List<IChannel> NavigationList = new List<IChannel>();

      if(bAdvanced)
      {
        NavigationList.AddRange( GetChannelsOfType( new Type[] { typeof( WidebandNavigationChannel ) }, Frequency_Band.MF ) );
      }
      else if ( s__NavReplyChannelDictionary.ContainsKey( eChannelEnum ) )
      {
        NavigationList.AddRange( s__NavReplyChannelDictionary[ eChannelEnum ] );
      }
      else
      {
        NavigationList.AddRange( GetChannelsOfType( new Type[] { typeof( WidebandNavigationChannel ) }, Frequency_Band.MF ) );
      }

      return NavigationList;
    }

    /// <summary>
    /// Keeps channels whose enum value lies between the two bounds, both bounds included, by
    /// subtracting the underlying values. Whatever members are declared between R0 and R7 of a
    /// group are therefore included, and the result follows the order of the channel list.
    /// </summary>
    public static List<IChannel> GetChannelsInEnumrateRange( ChannelEnumerate eStartChannel, ChannelEnumerate eEndChannel )
    {
      return ChannelList.FindAll(channel =>
      {
        if (channel.ChannelEnum - eStartChannel < 0)
          return false;

        if (channel.ChannelEnum - eEndChannel > 0)
          return false;

        return true;
      });
    }

    /// <summary>
    /// Fixed table from each interrogate channel I1 to I16 to the R0 to R7 reply channels of one P
    /// group. The pairing is not sequential (I1 goes to P8, I2 to P6), so check each line against
    /// its partner when editing.
    /// </summary>
    static void SetupWidebandNavChannels()
    {
      s__NavReplyChannelDictionary.Add(ChannelEnumerate.NAV100_I1, GetChannelsInEnumrateRange(ChannelEnumerate.NAV100_P8_R0, ChannelEnumerate.NAV100_P8_R7));
      s__NavReplyChannelDictionary.Add(ChannelEnumerate.NAV100_I2, GetChannelsInEnumrateRange(ChannelEnumerate.NAV100_P6_R0, ChannelEnumerate.NAV100_P6_R7));
      s__NavReplyChannelDictionary.Add(ChannelEnumerate.NAV100_I3, GetChannelsInEnumrateRange(ChannelEnumerate.NAV100_P4_R0, ChannelEnumerate.NAV100_P4_R7));
      s__NavReplyChannelDictionary.Add(ChannelEnumerate.NAV100_I4, GetChannelsInEnumrateRange(ChannelEnumerate.NAV100_P2_R0, ChannelEnumerate.NAV100_P2_R7));
      s__NavReplyChannelDictionary.Add(ChannelEnumerate.NAV100_I5, GetChannelsInEnumrateRange(ChannelEnumerate.NAV100_P7_R0, ChannelEnumerate.NAV100_P7_R7));
      s__NavReplyChannelDictionary.Add(ChannelEnumerate.NAV100_I6, GetChannelsInEnumrateRange(ChannelEnumerate.NAV100_P5_R0, ChannelEnumerate.NAV100_P5_R7));
      s__NavReplyChannelDictionary.Add(ChannelEnumerate.NAV100_I7, GetChannelsInEnumrateRange(ChannelEnumerate.NAV100_P3_R0, ChannelEnumerate.NAV100_P3_R7));
      s__NavReplyChannelDictionary.Add(ChannelEnumerate.NAV100_I8, GetChannelsInEnumrateRange(ChannelEnumerate.NAV100_P1_R0, ChannelEnumerate.NAV100_P1_R7));
      s__NavReplyChannelDictionary.Add(ChannelEnumerate.NAV100_I9, GetChannelsInEnumrateRange(ChannelEnumerate.NAV100_P16_R0, ChannelEnumerate.NAV100_P16_R7));
      s__NavReplyChannelDictionary.Add(ChannelEnumerate.NAV100_I10, GetChannelsInEnumrateRange(ChannelEnumerate.NAV100_P14_R0, ChannelEnumerate.NAV100_P14_R7));
      s__NavReplyChannelDictionary.Add(ChannelEnumerate.NAV100_I11, GetChannelsInEnumrateRange(ChannelEnumerate.NAV100_P12_R0, ChannelEnumerate.NAV100_P12_R7));
      s__NavReplyChannelDictionary.Add(ChannelEnumerate.NAV100_I12, GetChannelsInEnumrateRange(ChannelEnumerate.NAV100_P10_R0, ChannelEnumerate.NAV100_P10_R7));
      s__NavReplyChannelDictionary.Add(ChannelEnumerate.NAV100_I13, GetChannelsInEnumrateRange(ChannelEnumerate.NAV100_P15_R0, ChannelEnumerate.NAV100_P15_R7));
      s__NavReplyChannelDictionary.Add(ChannelEnumerate.NAV100_I14, GetChannelsInEnumrateRange(ChannelEnumerate.NAV100_P13_R0, ChannelEnumerate.NAV100_P13_R7));
      s__NavReplyChannelDictionary.Add(ChannelEnumerate.NAV100_I15, GetChannelsInEnumrateRange(ChannelEnumerate.NAV100_P11_R0, ChannelEnumerate.NAV100_P11_R7));
      s__NavReplyChannelDictionary.Add(ChannelEnumerate.NAV100_I16, GetChannelsInEnumrateRange(ChannelEnumerate.NAV100_P9_R0, ChannelEnumerate.NAV100_P9_R7));
    }

    /// <summary>
    /// Returns null for null input. Exact-type checks pick the rule; when no listed type matches,
    /// the channel falls through to the individual reply channel for the address.
    /// </summary>
    public static IChannel GetReplyChannelFromInterrogate(IChannel iChannel, int nAddress)
    {
      IChannel ReplyChannel = null;

      if (iChannel == null)
        return null;
      //common to individual.
      //navigation to navigation.
      //others go to an individual reply chanel.
      if(iChannel.ChannelType == typeof(WidebandIndividualInterrogateChannel))
        ReplyChannel = GetCommonReplyChannelForAddress(nAddress, iChannel.Band);
      else if(iChannel.ChannelType == typeof(WidebandCommonInterrogateChannel))
        ReplyChannel = GetIndividualReplyChannelForAddress(nAddress, iChannel.Band);
      else if(iChannel.ChannelType == typeof(WidebandNavigationChannel))
        ReplyChannel = GetNavigationsChannelsFromInterogate(iChannel.ChannelEnum, false)[0];
      else if( iChannel.ChannelType == typeof( HPR400InterrogateChannel ) )
        ReplyChannel = GetChannelFromEnum((iChannel as HPR400InterrogateChannel).HPRReplyChannel, Frequency_Band.MF);
      else if( iChannel.ChannelType == typeof( AODCChannel ) )
        ReplyChannel = GetChannelFromEnum( iChannel.ChannelEnum, Frequency_Band.MF );
      else if( iChannel.ChannelType == typeof( NodalUniqueInterrogateChannel ) )
        ReplyChannel = GetNodalGroupReplyChannelForAddress( nAddress % 100 );
      else if( iChannel.ChannelType == typeof( NodalGroupInterrogateChannel ) )
        ReplyChannel = GetNodalUniqueReplyChannelForAddress( nAddress % 10000 );
      else if( iChannel.ChannelType == typeof( SSTInterrogateChannel ) )
        ReplyChannel = GetChannelFromEnum( iChannel.ChannelEnum, iChannel.Band );
      else if(iChannel.ChannelType == typeof(OBCInterrogateChannel))
        ReplyChannel = GetChannelFromEnum( iChannel.ChannelEnum, iChannel.Band );
      else
        ReplyChannel = GetIndividualReplyChannelForAddress(nAddress, iChannel.Band);

      return ReplyChannel;
    }

    public static IChannel GetNodalGroupReplyChannelForAddress( int nAddress )
    {
      return GetChannelFromTypeAndAddress( typeof( NodalGroupReplyChannel ), nAddress, Frequency_Band.MF );
    }
    public static IChannel GetNodalGroupInterrogateChannel( int nIndex )
    {
      return GetChannelFromTypeAndAddress( typeof( NodalGroupInterrogateChannel ), nIndex, Frequency_Band.MF );
    }
    public static IChannel GetNodalUniqueReplyChannelForAddress( int nAddress )
    {
      return GetChannelFromTypeAndAddress( typeof( NodalUniqueReplyChannel ), nAddress, Frequency_Band.MF );
    }
    public static IChannel GetCommonReplyChannelForAddress(int nAddress, Frequency_Band band)
    {
      // Integer division rounds the address down to its hundred, so 1234 looks up 1200 and 99
      // looks up 0.
      return GetChannelFromTypeAndAddress( typeof( WidebandCommonReplyChannel ), nAddress / 100 * 100, band );
    }
    

    /// <summary>
    /// Accepts WidebandIndividualReplyChannel and its subclasses and returns the first in list
    /// order whose ID equals the address. Passing Frequency_Band.NotSet accepts a channel in any
    /// band. Returns null when none matches.
    /// </summary>
    public static IChannel GetIndividualReplyChannelForAddress(int nAddress, Frequency_Band band)
    {
      IChannel IndividualChannel = null;

      foreach (IChannel channel in m_ChannelList)
      {
        if (channel.ChannelType == typeof(WidebandIndividualReplyChannel)
          || channel.ChannelType.IsSubclassOf(typeof(WidebandIndividualReplyChannel)))  //this is a way to look for subtypes, rather than an explicit type check done above
        {
          if (channel.ChannelID == nAddress)
          {
            // with adding the new AUVs into the list, individual reply channels can be in both LF and MF bands
            // hence if the interrogate channel frequency is MF, then any individual reply channel is valid in MF band.
            if (channel.Band == band || band == Frequency_Band.NotSet)
            {
              IndividualChannel = channel;
              break;
            }
          }
        }
      }
      return IndividualChannel;
    }

    /// <summary>
    /// Only compares whether each side is LMF, so any non-LMF band argument (MF, HF or NotSet)
    /// accepts the first non-LMF channel for the address, and LMF accepts only an LMF channel.
    /// Returns null when none matches.
    /// </summary>
    public static IChannel GetIndividualInterrogateChannelForAddress(int nAddress, Frequency_Band band)
    {
      IChannel IndividualChannel = null;

      for (int i = 0; i < m_ChannelList.Count; ++i)
      {
        if (m_ChannelList[i].ChannelType == typeof(WidebandIndividualInterrogateChannel)
          || m_ChannelList[i].ChannelType.IsSubclassOf(typeof(WidebandIndividualInterrogateChannel)))
        {
          if (m_ChannelList[i].ChannelID == nAddress)
          {
            bool bIsLFChannel = m_ChannelList[i].Band == Frequency_Band.LMF;

            // with adding the new AUVs into the list, individual interrogate channels can be in both LF and MF bands
            // so for any particular address, 2 Individual Interrogate Channels can exist - one in LF and other in MF band
            // Hence for any LF interrogate channels find the LF channel and vice versa
            if ( ( band == Frequency_Band.LMF ) == bIsLFChannel )
            {
              IndividualChannel = m_ChannelList[i];
              break;
            }
          }
        }
      }
      return IndividualChannel;
    }
    
    /// <summary>
    /// Unlike the overload above, this one needs the ID, the signal type and the band all to match
    /// exactly; the first such channel is returned, or null.
    /// </summary>
    public static IChannel GetIndividualInterrogateChannelForAddress(int nAddress, SignalType signalType, Frequency_Band band)
    {
      IChannel IndividualChannel = null;

      for (int i = 0; i < m_ChannelList.Count; ++i)
      {
        if (m_ChannelList[i].ChannelType == typeof(WidebandIndividualInterrogateChannel)
          || m_ChannelList[i].ChannelType.IsSubclassOf(typeof(WidebandIndividualInterrogateChannel)))
        {
          if (m_ChannelList[i].ChannelID == nAddress && m_ChannelList[i].SignalType == signalType && m_ChannelList[i].Band == band)
          {
            IndividualChannel = m_ChannelList[i];
            break;
          }
        }
      }
      return IndividualChannel;
    }

    /// <summary>
    /// Returns the first unique nodal interrogate channel (including subclasses) whose ID equals
    /// the address, in any band, or null.
    /// </summary>
    public static IChannel GetNodalUniqueInterrogateChannelForAddress(int nAddress)
    {
      IChannel IndividualChannel = null;

      for (int i = 0; i < m_ChannelList.Count; ++i)
      {
        if (m_ChannelList[i].ChannelType == typeof(NodalUniqueInterrogateChannel)
          || m_ChannelList[i].ChannelType.IsSubclassOf(typeof(NodalUniqueInterrogateChannel)))
        {
          if (m_ChannelList[i].ChannelID == nAddress)
          {
            IndividualChannel = m_ChannelList[i];
            break;
          }
        }
      }
      return IndividualChannel;
    }
    
    /// <summary>
    /// LMF goes to the LMF lookup; every other band, including HF and NotSet, goes to the MF
    /// lookup. The list returned is the cached instance, so callers should copy it before changing
    /// it.
    /// </summary>
    public static List<IChannel> GetCommonInterrogateForAddress(int nAddress, Frequency_Band freqBand)
    {
      List<IChannel> CommonInterrogateChannelList = new List<IChannel>();

      if (freqBand == Frequency_Band.LMF)
        CommonInterrogateChannelList = GetLMFCommonInterrogateForAddress(nAddress);
      else if(freqBand == Frequency_Band.MF)
        CommonInterrogateChannelList = GetMFCommonInterrogateForAddress(nAddress);
      else
        CommonInterrogateChannelList = GetMFCommonInterrogateForAddress(nAddress);

      return CommonInterrogateChannelList;
    }

    /// <summary>
    /// Built once per address and then served from the cache; the same list object is returned on
    /// every call with that address.
    /// </summary>
    public static List<IChannel> GetMFCommonInterrogateForAddress( int nAddress )
    {
      List<IChannel> CommonInterrogateChannelList = new List<IChannel>();

      if( !s__CommonInterrogateForAddressCache.ContainsKey( nAddress ) )
      {
        // Rounds the address down to a multiple of 1600: 3500 gives 3200, so channels 3200 to 3214
        // are gathered. Math.Floor makes negative addresses round down as well, so -5 gives -1600.
        int nStart = 1600 * (int)Math.Floor( ( nAddress / 1600.0 ) );  //found by analysing one of the MSTs
        Type channelType = typeof( WidebandCommonInterrogateChannel );

        // The bound is inclusive, so fifteen consecutive channel numbers are queried; numbers that
        // have no MF common channel add nothing.
        for( int i = 0; i <= 14; ++i )
          CommonInterrogateChannelList.AddRange( GetChannelsOfTypeAndChannel( channelType, nStart + i, Frequency_Band.MF ) );

        // Keyed by the raw address, so 3200 and 3500 get separate entries with the same contents.
        // The plain Dictionary has no locking, so two threads filling it at once can clash on Add.
        s__CommonInterrogateForAddressCache.Add( nAddress, CommonInterrogateChannelList );
      }
      else
      {
        CommonInterrogateChannelList = s__CommonInterrogateForAddressCache[ nAddress ];
      }

      return CommonInterrogateChannelList;
    }

    public static List<IChannel> GetLMFCommonInterrogateForAddress( int nAddress )
    {
      List<IChannel> CommonInterrogateChannelList = new List<IChannel>();
      if( !s__LMFCommonInterrogateForAddressCache.ContainsKey( nAddress ) )
      {
        // Uses the same 1600 rounding as the MF lookup, but the number of channels depends on the
        // block start.
        int nStart = 1600 * (int)Math.Floor( ( nAddress / 1600.0 ) );
        Type channelType = typeof( WidebandCommonInterrogateChannel );

        int nNumChannels = 11;

        // A block starting at 0 queries four channels (0 to 3); every other start, not only 1600
        // and 4800, keeps the default of eleven, so 1600 covers 1600 to 1610.
        switch( nStart )
        {
          case 0:
            nNumChannels = 4;
            break;
          case 1600:
          case 4800:
            nNumChannels = 11;
            break;
        }

        for( int i = 0; i < nNumChannels; ++i )
          CommonInterrogateChannelList.AddRange( GetChannelsOfTypeAndChannel( channelType, nStart + i, Frequency_Band.LMF ) );

        // Cached by raw address in its own dictionary, separate from the MF cache, so the same
        // address can hold different MF and LMF results.
        s__LMFCommonInterrogateForAddressCache.Add( nAddress, CommonInterrogateChannelList );
      }
      else
      {
        CommonInterrogateChannelList = s__LMFCommonInterrogateForAddressCache[ nAddress ];
      }

      return CommonInterrogateChannelList;
    }
    #endregion
  }
}
