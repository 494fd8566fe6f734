namespace TypeIVCommandSet
{
	using System;
	using Ixmebex.DeviceManager.BeaconInterface;
	using Ixmebex.DeviceManager.TransceiverInterface;
	using Ixmebex.Helpers;
	using Ixmebex.Time;

	public class TIME_Command : _TypeIV_Command
    {
		private ITimeConverter m_TimeConverter;

		public TIME_Command(ITransceiver iTransceiver, IBeacon iBeacon, bool bIsLocal, ITimeConverter itc, int nRetries = 1)
			: base(iTransceiver, iBeacon, bIsLocal, CommandMode.Undefined, 0)
		{
            this.m_nRetries = nRetries;

            this.ProtocolOption = ProtocolOptions.Time;

			this.m_TimeConverter = itc;
		}

		protected override string GetCommandMnemonic()
		{
			return "<TIME";
		}

		public override string CreateCommand()
		{
			string sCommand = string.Empty;

			if (this.Transceiver != null && this.IsLocalCommand)
			{
				sCommand = string.Format("{0}:{1}", this.GetCommandMnemonic(), this.GetScheduledTimeString().Replace(",", ""));
				this.FormatLocalAndCheckForWakeup(ref sCommand, false);
				return sCommand;
			}

			return sCommand;
		}

		public override bool Execute()
		{
			this.m_messageValidityTime = this.m_TimeConverter.GetApproximateCommonTime();

			if (this.m_messageValidityTime != CommonTime.MinValue)
			{
				this.m_messageValidityTime += TimeSpan.FromMilliseconds(100); // action in 100ms and ignore the ticks.
				this.m_messageValidityTime = new CommonTime((this.m_messageValidityTime.Ticks / TimeSpan.TicksPerMillisecond) * TimeSpan.TicksPerMillisecond);

				// Get the originator used when time was set to the modem.
				long lTimestampOriginatorUID = this.Transceiver.TimestampOriginatorUID;


				InstrumentTime timeStamp = this.m_TimeConverter.ConvertToInstrumentTime(this.m_messageValidityTime, lTimestampOriginatorUID);

				return this.Execute(timeStamp);
			}

			return false;
		}

		public override bool DecodeReply(string sReply, InstrumentTime TimeStamp)
		{
			bool bDecodedOK = false;

			if (base.DecodeReply(sReply, TimeStamp) && sReply.Contains("TIME") && CheckReplyPayload(sReply) == PayloadContent.Ok)
			{
                bDecodedOK = true;
            }

			return bDecodedOK;
		}

        protected override void PublishCommandInformation()
        {
            // Do nothing.
        }

        public override string ToString()
		{
			return "Getting time";
		}
    }
}
