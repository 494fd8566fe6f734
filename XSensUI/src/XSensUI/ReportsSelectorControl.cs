/*
 * Maps six telegram check boxes to a bit mask, one bit per message type, so the owner can read or
 * write the sensor's output selection through Selection. Every box change runs
 * TelegramCheckBox_CheckedChanged, which reports through TelegramSelectionChangedAction whether
 * any box still carries a user edit. AcknowledgeReportUpdate clears those edit marks once the
 * owner has applied the selection.
 */
using Ixmebex.Helpers;
using Ixmebex.UIControls;
using System;

namespace XSensUI
{
	public partial class ReportsSelectorControl : BaseUserControl
	{
		//Text Messages (Telegrams)
		private static byte NO_TELEGRAM = 0;		//0: No Telegram Generated
		/// <summary>
		/// Each telegram owns one distinct bit, so any combination fits in the low six bits and the
		/// flags can be ORed together without collision.
		/// </summary>
		private static byte HCHDM_TELEGRAM = 1;		//1:  0000 0001: 
		private static byte HCHDG_TELEGRAM = 2;		//2:  0000 0010:
		private static byte TSS2_TELEGRAM = 4;		//4:  0000 0100:
		private static byte PHTRO_TELEGRAM = 8;		//8:  0000 1000:
		private static byte PRDID_TELEGRAM = 16;    //16: 0001 0000: 
		private static byte EM1000_TELEGRAM = 32;   //32: 0010 0000: 

		/// <summary>
		/// Invoked with true while at least one box has an unacknowledged user edit, false
		/// otherwise; when null, nothing is invoked.
		/// </summary>
		public Action<bool> TelegramSelectionChangedAction;

		public ReportsSelectorControl()
		{
			InitializeComponent();
		}

		protected override void SettingDayTimeColorsChanged()
		{
			base.SettingDayTimeColorsChanged();

			// Runs after the base call so the PRDID colour set here is the one that remains after
			// a day/night colour switch.
			SetDefaultColors();
		}

		public void SetDefaultColors()
		{
			PRDIDCheckBox.ForeColor = System.Drawing.Color.LightGreen;
		}

		/// <summary>
		/// The getter widens the byte mask to uint; the setter ignores bits above the sixth, e.g.
		/// 0x45 checks HCHDM and TSS2 only.
		/// </summary>
		public uint Selection
		{
			get
			{
				return GetSelectedReports() ;
			}
			set
			{
				SetSelectedReports(value);
			}
		}

		/// <summary>
		/// ORs the bit of each ticked box: HCHDM and TSS2 ticked gives 1 | 4 = 5.
		/// </summary>
		private byte GetSelectedReports()
		{
			byte sel = NO_TELEGRAM;

			try
			{
				if (HCHDMCheckBox.Checked) { sel |= HCHDM_TELEGRAM; }
				if (HCHDGCheckBox.Checked) { sel |= HCHDG_TELEGRAM; }
				if (TSS2CheckBox.Checked) { sel |= TSS2_TELEGRAM; }
				if (PHTROCheckBox.Checked) { sel |= PHTRO_TELEGRAM; }
				if (PRDIDCheckBox.Checked) { sel |= PRDID_TELEGRAM; }
				if (EM1000CheckBox.Checked) { sel |= EM1000_TELEGRAM; }

			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}

			return sel;
		}

		private void SetSelectedReports(uint selected)
		{
			// From another thread the call is queued to the UI thread and returns at once, so
			// reading Selection straight afterwards may still show the old boxes.
			if (InvokeRequired)
			{
				BeginInvoke(new SetSelectedReportsDelegate(SetSelectedReports), new object[] { selected });
				return;
			}

			try
			{
				HCHDMCheckBox.Checked = (selected & HCHDM_TELEGRAM) != 0;
				HCHDGCheckBox.Checked = (selected & HCHDG_TELEGRAM) != 0;
				TSS2CheckBox.Checked = (selected & TSS2_TELEGRAM) != 0;
				PHTROCheckBox.Checked = (selected & PHTRO_TELEGRAM) != 0;
				PRDIDCheckBox.Checked = (selected & PRDID_TELEGRAM) != 0;
				EM1000CheckBox.Checked = (selected & EM1000_TELEGRAM) != 0;

			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}

		}

		/// <summary>
		/// Clears every box's edit mark without invoking TelegramSelectionChangedAction, so
		/// listeners are not notified by this call.
		/// </summary>
		public void AcknowledgeReportUpdate()
		{
			if (InvokeRequired)
			{
				BeginInvoke(new AcknowledgeReportUpdatedelegate(AcknowledgeReportUpdate));
				return;
			}
			try
			{
				HCHDMCheckBox.UserModified = false;
				HCHDGCheckBox.UserModified = false;
				TSS2CheckBox.UserModified = false;
				PHTROCheckBox.UserModified = false;
				PRDIDCheckBox.UserModified = false;
				EM1000CheckBox.UserModified = false;
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		public bool IsTelegramSelectionModified()
		{
			bool bReturn = false;

			try {
				// True as soon as any single box is marked as edited.
				bReturn = 	HCHDMCheckBox.UserModified || 
							HCHDGCheckBox.UserModified || 
							TSS2CheckBox.UserModified || 
							PHTROCheckBox.UserModified || 
							PRDIDCheckBox.UserModified ||
							EM1000CheckBox.UserModified;
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}

			return bReturn;
		}

		private void FireTelegramSelectionChangedEvent(bool bIsModified)
		{
			try
			{
				if (TelegramSelectionChangedAction != null)
				{
					TelegramSelectionChangedAction.Invoke(bIsModified);
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		/// <summary>
		/// Shared by all six boxes; it reports the overall modified state, not which box changed.
		/// </summary>
		private void TelegramCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			try
			{

				bool bIsModified = IsTelegramSelectionModified();
				FireTelegramSelectionChangedEvent(bIsModified);
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}

		}
		delegate void SetSelectedReportsDelegate(uint selected);
		delegate void AcknowledgeReportUpdatedelegate();
	}
}
