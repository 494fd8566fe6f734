/*
 * Advertises which transceiver and gyro device types the product settings allow, and hands out
 * TransceiverImpl instances for them. It also runs a timed health check over groups of
 * transceivers. The device-type lists are rebuilt on every call from ProductSettings flags, and
 * iWAND is always included. The health check keeps transceivers grouped by a shared key. On each
 * timer tick it finds any group with a member that is not initialised, marks the whole group
 * uninitialised, runs Initialise on every member with only the first told true, and stores each
 * result back as that member's initialised state.
 */
using System;
using System.Collections.Generic;
using Ixmebex.Helpers;
using Ixmebex.DeviceManager.TransceiverInterface;
using System.Runtime.Remoting.Messaging;
using System.Linq;
using Devices;
using Everyone.Ixmebex.Devices;
using Ixmebex.DeviceManager.Impl.Devices;
using Ixmebex.TCVRs.GDT;

namespace Ixmebex
{
    [Serializable]
    public class _Transceiver : FusionPlugin, IDisposable
    {
        public _Transceiver()
            : base()
        {
            this.Name = "Transceiver";
            // The full set of types the plugin knows; the licence-gated lists below are drawn from
            // these same types.
            m_AvailablePluginType = new Type[] { typeof(Transceiver_GDT), typeof(Transceiver_ROVNAV5), typeof(Transceiver_HPT), typeof(GyroHPT), typeof(GyroGDT), typeof(RovNav6), typeof(iWAND), typeof(Scout_GDT), typeof(HPT3000), typeof(HPT2000), typeof(MRT) };
        }


        #region IDisposable Members

        void IDisposable.Dispose()
        {
        }

        #endregion

        /// <summary>
        /// Builds a fresh list on every call, adding one entry, in a fixed order, for each device
        /// type whose ProductSettings check returns true. iWAND is added unconditionally, so the
        /// list is never empty. Each entry carries a display name and a list of port names, and
        /// some also carry a ScoutAHRS or INS device UID type.
        /// </summary>
        public override List<FusionPluginInformation> AvailableDeviceTypes()
        {
            List<FusionPluginInformation> result = new List<FusionPluginInformation>();

            if (result != null)
            {
                if (Ixmebex.ProductSettings.SupportsTransceiverScout_GDT() == true)
                    result.Add(new FusionPluginInformation(typeof(Scout_GDT), string.Format("Scout USBL 5G"), new List<string> { "Transceiver Port", "Internal HRP" }, true, false, typeof(Ixmebex.UID.ScoutAHRSDeviceUID)));

                if (Ixmebex.ProductSettings.SupportsTransceiverHPT2000() == true)
                    result.Add(new FusionPluginInformation(typeof(HPT2000), string.Format("HPT2000"), new List<string> { "Transceiver Port", "Compass" }, true, true, typeof(Ixmebex.UID.ScoutAHRSDeviceUID)));

                if (Ixmebex.ProductSettings.SupportsTransceiverHPT3000() == true)
                    result.Add(new FusionPluginInformation(typeof(HPT3000), string.Format("HPT3000"), new List<string> { "Transceiver Port", "Compass" }, true, true, typeof(Ixmebex.UID.ScoutAHRSDeviceUID)));

                if (Ixmebex.ProductSettings.SupportsTransceiverMicroRanger() == true)
                    result.Add(new FusionPluginInformation(typeof(MRT), string.Format("MRT"), new List<string> { "Transceiver Port", "Compass" }, true, true, typeof(Ixmebex.UID.ScoutAHRSDeviceUID)));

                if (Ixmebex.ProductSettings.SupportsTransceiverHPT() == true)
                    result.Add(new FusionPluginInformation(typeof(Transceiver_HPT), string.Format("HPT USBL"), new List<string> { "Transceiver Port" }, true));

                if (Ixmebex.ProductSettings.SupportsTransceiverGDT() == true)
                    result.Add(new FusionPluginInformation(typeof(Transceiver_GDT), string.Format("GDT USBL"), new List<string> { "Transceiver Port" }, false));

                if (Ixmebex.ProductSettings.SupportsGyroHPT() == true)
                    result.Add(new FusionPluginInformation(typeof(GyroHPT), string.Format("Lodestar Gyro HPT"), new List<string> { "Transceiver Port", "Lodestar Port" }, true, true, typeof(Ixmebex.UID.INSDeviceUID)));

                if (Ixmebex.ProductSettings.SupportsGyroGDT() == true)
                    result.Add(new FusionPluginInformation(typeof(GyroGDT), string.Format("Lodestar Gyro GDT"), new List<string> { "Transceiver Port", "Lodestar Port" }, true, false, typeof(Ixmebex.UID.INSDeviceUID)));

                if (Ixmebex.ProductSettings.SupportsRovNav6Transceiver() == true)
                    result.Add(new FusionPluginInformation(typeof(RovNav6), string.Format("RovNav 6"), new List<string> { "Transceiver Port" }, true));

                if (Ixmebex.ProductSettings.SupportsRovNav5Transceiver() == true)
                    result.Add(new FusionPluginInformation(typeof(Transceiver_ROVNAV5), string.Format("RovNav 5"), new List<string> { "Transceiver Port" }, false));

                result.Add(new FusionPluginInformation(typeof(iWAND), string.Format("iWAND"), new List<string> { "Transceiver Port" }, true));
            }

            return result;
        }

        /// <summary>
        /// Follows the same gating and order as AvailableDeviceTypes but returns only the types.
        /// iWAND is always last, so the array has at least one element.
        /// </summary>
        public override Type[] GetAvailablePluginTypes(bool bReturnAllPluginType = false)
        {
            List<Type> result = new List<Type>();

            if (Ixmebex.ProductSettings.SupportsTransceiverScout_GDT() == true)
                result.Add(typeof(Scout_GDT));

            if (Ixmebex.ProductSettings.SupportsTransceiverHPT2000() == true)
                result.Add(typeof(HPT2000));

            if (Ixmebex.ProductSettings.SupportsTransceiverHPT3000() == true)
                result.Add(typeof(HPT3000));

            if (Ixmebex.ProductSettings.SupportsTransceiverMicroRanger() == true)
                result.Add(typeof(MRT));

            if (Ixmebex.ProductSettings.SupportsTransceiverHPT() == true)
                result.Add(typeof(Transceiver_HPT));

            if (Ixmebex.ProductSettings.SupportsTransceiverGDT() == true)
                result.Add(typeof(Transceiver_GDT));

            if (Ixmebex.ProductSettings.SupportsGyroHPT() == true)
                result.Add(typeof(GyroHPT));

            if (Ixmebex.ProductSettings.SupportsGyroGDT() == true)
                result.Add(typeof(GyroGDT));

            if (Ixmebex.ProductSettings.SupportsRovNav6Transceiver() == true)
                result.Add(typeof(RovNav6));

            if (Ixmebex.ProductSettings.SupportsRovNav5Transceiver() == true)
                result.Add(typeof(Transceiver_ROVNAV5));

            result.Add(typeof(iWAND));

            return result.ToArray();
        }

        /// <summary>
        /// Each call creates a new TransceiverImpl; the overload taking a Type returns the same
        /// kind of instance whatever type is passed.
        /// </summary>
        public override FusionInstance Realize()
        {
            return new TransceiverImpl();
        }

        public override FusionInstance Realize(Type type)
        {
            return new TransceiverImpl();
        }

        /// <summary>
        /// Returns null when InstanceUID is null or when the TransceiverImpl constructor throws. In
        /// the second case the exception text is written to the event log instead of reaching the
        /// caller.
        /// </summary>
        public override FusionInstance Realize(Ixmebex.UID.DeviceUID InstanceUID)
        {
            FusionInstance result = null;
            try
            {

                if (InstanceUID != null)
                    result = new TransceiverImpl(InstanceUID);
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc.ToString());
            }

            return result;
        }

      }

    /// <summary>
    /// Status texts are built from one base word. Static initialisers run in textual order, so
    /// _INITIALISE is set before the others format it, giving for example "Initialisation started".
    /// </summary>
    internal class TransceiverEventMessages
    {
      private static string _INITIALISE = string.Format("Initialisation");
      private static string _INITIALISATIONBEGIN = string.Format("{0} started", _INITIALISE);
      private static string _INITIALISATIONSUCCESS = string.Format("{0} success", _INITIALISE);
      private static string _INITIALISATIONFAILURE = string.Format("{0} failure", _INITIALISE);
    }

    /// <summary>
    /// Pairs a shared transceiver key with its transceiver, both set once in the constructor. It is
    /// the argument type of the delegate that ApplyCallback completes.
    /// </summary>
    [Serializable()]
    public class TransceiverInfo
    {
      private ITransceiver m_iTransceiver;
      private string m_sKey = string.Empty;

      public TransceiverInfo(string sKey, ITransceiver iTransceiver)
        :base()
      {
        this.m_sKey = sKey;
        this.m_iTransceiver = iTransceiver;
      }

      public string TransceiverKey
      {
        get
        {
          return this.m_sKey;
        }
      }

      public ITransceiver Transceiver
      {
        get
        {
          return this.m_iTransceiver;
        }
      }
    }

    /// <summary>
    /// Wraps a wanted initialised state so it can be passed to List.Find as a predicate. For
    /// example, new IsInitialised(false).Match finds the first transceiver whose IsInitialised is
    /// false.
    /// </summary>
    public class IsInitialised
    {
      private bool m_bInitialised;
      /// <summary>
      /// Null entries never match, whichever state is wanted.
      /// </summary>
      private bool IsMatch(ITransceiver tcvr)
      {
        bool match = false;

        if (tcvr != null)
        {
          if (tcvr.IsInitialised == this.m_bInitialised)
            match = true;
        }

        return match;
      }

      public Predicate<ITransceiver> Match
      {
        // Returns a new delegate bound to this instance on each access.
        get { return new Predicate<ITransceiver>(IsMatch); }
      }

      public IsInitialised(bool bInitialised)
      {
        this.m_bInitialised = bInitialised;
      }
    }

    public class TransceiverHealthCheck
    {
      private bool m_bHealthCheckActive = false;
      /// <summary>
      /// The timer is stopped while a check runs and restarted afterwards, so ticks do not overlap.
      /// </summary>
      private NonReEntrantTimer m_TransceiverHealthTimer = new NonReEntrantTimer(3000);

        //Transceivers are keyed by their shared transceiver keys so that we can tell which ones share transceivers
      private Dictionary<string, List<ITransceiver>> m_TransceiverDictionary = new Dictionary<string, List<ITransceiver>>();

      public TransceiverHealthCheck()
      {
      }

      /// <summary>
      /// Writes the flag only where it differs from false; a null list is ignored.
      /// </summary>
      void UninitialiseAllTransceivers(List<ITransceiver> iTransceiverList)
      {
        if (iTransceiverList != null)
        {
          foreach (ITransceiver tcvr in iTransceiverList)
          {
            if (tcvr.IsInitialised)
              tcvr.IsInitialised = false;
          }
        }
      }

      /// <summary>
      /// Counterpart of UninitialiseAllTransceivers: sets the flag only where it is false and
      /// ignores a null list.
      /// </summary>
      private void InitialiseAllTransceivers(List<ITransceiver> iTransceiverList)
      {
        if (iTransceiverList != null)
        {
          foreach (ITransceiver tcvr in iTransceiverList)
          {
            if (!tcvr.IsInitialised)
              tcvr.IsInitialised = true;
          }
        }
      }

      /// <summary>
      /// Completion callback for an asynchronous GenericDelegate&lt;TransceiverInfo, bool&gt; call,
      /// so ia must come from that delegate's BeginInvoke. EndInvoke finishes the call and rethrows
      /// any exception it raised. That exception is logged rather than propagated out of the
      /// callback.
      /// </summary>
      internal void ApplyCallback(IAsyncResult ia)
      {
        AsyncResult result = (AsyncResult)ia;
        if (result != null)
        {
          GenericDelegate<TransceiverInfo, bool> del = (GenericDelegate<TransceiverInfo, bool>)((AsyncResult)ia).AsyncDelegate;

          if (del != null)
          {
            try
            {
              del.EndInvoke(ia);
            }
            catch (Exception exc)
            {
              Ixmebex.Helpers.WindowsEvent.Log(exc.ToString());
            }
          }
        }
      }

      /// <summary>
      /// True when a group exists for sKey; Dictionary.ContainsKey throws for a null key.
      /// </summary>
      public bool TransceiverExists(string sKey)
      {
        bool result = false;

        if (m_TransceiverDictionary != null)
          result = m_TransceiverDictionary.ContainsKey(sKey);

        return result;
      }

      private void TransceieverHealthCheck(object sender, EventArgs e)
      {
        try
        {
          // Stopping first keeps the next tick from re-entering a slow reinitialisation.
          m_TransceiverHealthTimer.Stop();

          if (!m_bHealthCheckActive)
          {
            m_bHealthCheckActive = true;

            foreach (string sKey in m_TransceiverDictionary.Keys)
            {
              List<ITransceiver> iTransceiverList = m_TransceiverDictionary[sKey];                            

              // A group is reinitialised only if at least one member is not initialised; a fully
              // initialised group is left alone.
              if (iTransceiverList.Find(new IsInitialised(false).Match) != null)
              {
                                // Every member is marked uninitialised first, because members
                                // sharing a key are brought back together as one group.
                                for (int k = 0; k != iTransceiverList.Count; k++)
                                {
                                    ITransceiver iTransceiver = iTransceiverList[k];
                                    if (iTransceiver != null)
                                    {
                                        iTransceiver.IsInitialised = false;
                                    }
                                }


                                // Results are collected first and applied afterwards, so
                                // IsInitialised stays false for the whole group until every
                                // Initialise call has returned.
                                bool[] bRes = new bool[iTransceiverList.Count];

                                for (int l = 0; l != bRes.Length; l++)
                                {
                                    bRes[l] = false;
                                }

                                for (int m = 0; m != iTransceiverList.Count; m++)
                                {
                                    ITransceiver iTransceiver = iTransceiverList[m];

                                    // Only the first member in the list is called with true; the
                                    // rest get false. For example, a group of three yields the
                                    // calls Initialise(true), Initialise(false),
                                    // Initialise(false).
                                    if (m == 0)
                                    {
                                        bRes[m] = iTransceiver.Initialise(true);
                                    }
                                    else
                                    {
                                        bRes[m] = iTransceiver.Initialise(false);
                                    }
                                }

                                // Each member's flag becomes its own Initialise result. For
                                // example, results [true, true, false] leave only the third member
                                // uninitialised, so the next tick picks this group up again.
                                for (int n= 0; n != bRes.Length; n++)
                                {
                                    ITransceiver iTransceiver = iTransceiverList[n];
                                    if (iTransceiver != null)
                                    {
                                        iTransceiver.IsInitialised = bRes[n];
                                    }
                                }

              }
            }

            m_bHealthCheckActive = false;
          }
        }
        catch (Exception exc)
        {
          m_bHealthCheckActive = false;
          Ixmebex.Helpers.WindowsEvent.Log(exc.ToString());
        }
        finally
        {
          // Runs after normal completion and after a swallowed exception alike, so the health
          // check keeps ticking.
          m_TransceiverHealthTimer.Start();
        }
      }
    }
}
