/*
 * Alarm record: a DataItem plus alarm text and an Int16 alarm id. The parameterless form gives
 * empty text and id -1, and neither constructor sets identifiers or timestamp.
 */
using System;

namespace Ixmebex.Observations
{
    [Serializable]
    public class ALRData : DataItem, IALRData
    {
        #region Properties

        public string Text { get; set; }
        public Int16 AlarmId { get; set; }

        #endregion
        #region Public Methods

        public ALRData()
        {
            Text = string.Empty;
            AlarmId = -1;
        }

        public ALRData(string text, Int16 nAlarmId)
        {
            Text = text;
            AlarmId = nAlarmId;
        }

        #endregion
    }
}
