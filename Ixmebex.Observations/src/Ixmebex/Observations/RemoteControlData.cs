/*
 * Two text-message records, one for remote control and one for system status. Each holds the
 * message text and a CRC error flag. Both are built with the base DataItem constructor and start
 * with no CRC error, and with empty text unless text is passed in.
 */
using System;
using Ixmebex.Helpers;
using Ixmebex.UID;

namespace Ixmebex.Observations
{
     [Serializable]
    public class RemoteControlData : DataItem, IRemoteControlData
    {
          public RemoteControlData() : base()
          {
              Text = String.Empty;
              CrcError = false;
          }

          /// <summary>
          /// Stores the text exactly as given, null included, while CrcError still starts false.
          /// </summary>
          public RemoteControlData(string text) : base()
          {
              Text = text;
              CrcError = false;
          }
          public string Text { get; set; }
          public bool CrcError { get; set; }
    }

     [Serializable]
    public class SystemStatusData : DataItem, ISystemStatusData
    {
        public SystemStatusData()
            : base()
        {
            Text = String.Empty;
            CrcError = false;
        }

        public SystemStatusData(string text)
            : base()
        {
            Text = text;
            CrcError = false;
        }
        public string Text { get; set; }
        public bool CrcError { get; set; }
    }
}
