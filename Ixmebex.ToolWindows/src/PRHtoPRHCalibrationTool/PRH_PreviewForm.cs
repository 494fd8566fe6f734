/*
 * Live preview of the job's attitude and heading devices, opened beside the calibration window so
 * the operator can see which devices deliver before choosing them. Subscribe lists one
 * name/value row per frame whose UID is a pitch-roll, heading, INS or AHRS device the provider
 * holds, and each row then shows the latest pitch, roll and heading its device reports (a value
 * the device does not give, or marks invalid, stays blank). UnSubscribe detaches every row.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;
using Ixmebex.UIControls;

namespace PRHtoPRHCalibrationTool
{
    public class PRH_PreviewForm : BaseForm
    {
        private readonly FlowLayoutPanel m_RowsPanel = new FlowLayoutPanel();
        private readonly List<KeyValuePair<IDevice, BaseSuperDelegate>> m_Subscriptions = new List<KeyValuePair<IDevice, BaseSuperDelegate>>();

        public PRH_PreviewForm()
        {
            Text = "Attitude Preview";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            m_RowsPanel.FlowDirection = FlowDirection.TopDown;
            m_RowsPanel.WrapContents = false;
            m_RowsPanel.AutoSize = true;
            m_RowsPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Controls.Add(m_RowsPanel);
        }

        public void Subscribe(IReferenceFrameManager rfm, IDeviceProvider dp, ITimeProvider itp)
        {
            try
            {
                foreach (ReferenceFrameUID uid in rfm.GetAllReferenceFrames())
                {
                    Type uidType = uid.GetType();
                    if ((uidType != typeof(PitchRollDeviceUID)) && (uidType != typeof(HeadingDeviceUID)) &&
                        (uidType != typeof(INSDeviceUID)) && (uidType != typeof(ScoutAHRSDeviceUID)))
                    {
                        continue;
                    }
                    IReferenceFrame iRF = rfm.GetReferenceFrame(uid);
                    IDevice device = dp.GetDevice(uid as DeviceUID);
                    if ((iRF == null) || (device == null))
                    {
                        continue;
                    }

                    NameValueUserControl row = new NameValueUserControl();
                    row.ReferenceFrame = iRF;
                    row.Name = iRF.GetName();
                    m_RowsPanel.Controls.Add(row);

                    BaseSuperDelegate handler = (sender, eaList) => ReceiveObservations(row, eaList);
                    device.SubscribeTo_DeviceObservations(handler, 0);
                    m_Subscriptions.Add(new KeyValuePair<IDevice, BaseSuperDelegate>(device, handler));
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        public override void UnSubscribe()
        {
            foreach (KeyValuePair<IDevice, BaseSuperDelegate> subscription in m_Subscriptions)
            {
                subscription.Key.UnSubscribeTo_DeviceObservations(subscription.Value);
            }
            m_Subscriptions.Clear();
            base.UnSubscribe();
        }

        /// <summary>
        /// Device batches arrive on the device's thread; the row is updated on the UI thread with
        /// the last attitude and heading items of the batch.
        /// </summary>
        private void ReceiveObservations(NameValueUserControl row, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new Action<NameValueUserControl, IList<EventArgs>>(ReceiveObservations), row, eaList);
                    return;
                }
                foreach (EventArgs ea in eaList)
                {
                    DeviceObservationEventArgs e = ea as DeviceObservationEventArgs;
                    if (e == null)
                    {
                        continue;
                    }
                    foreach (IDataItem observation in e.DeviceObservations)
                    {
                        IPitchRollObs prObs = observation as IPitchRollObs;
                        if (prObs != null)
                        {
                            row.Pitch = prObs.Pitch;
                            row.Roll = prObs.Roll;
                        }
                        IHeadingObs headingObs = observation as IHeadingObs;
                        if (headingObs != null)
                        {
                            row.Heading = headingObs.HeadingValid ? headingObs.Heading : double.NaN;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
    }
}
