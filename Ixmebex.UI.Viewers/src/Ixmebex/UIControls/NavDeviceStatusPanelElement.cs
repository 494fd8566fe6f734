/*
 * Drives one fixed-size device tile from a single flags value: setting DeviceState picks the
 * cached LED image and device image to show, or in deployment mode a single deployment image, and
 * whether the whole tile is visible. The image properties and IsDeploymentDevice only store values
 * or swap which picture boxes are visible, and the image setters then force the current state to
 * be applied again. A periodic caller passes alternating true and false to TimerUpdate to flash
 * starting-up and faulty devices. Double-clicking any part raises OpenDeviceStatusElementEvent
 * with DeviceType, and OnPaint draws an optional separator.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    using LedState = ImageProvider.LedState;

    public partial class NavDeviceStatusPanelElement
    {
        #region Delegates

        /// <summary>
        /// Delegate used to request that a device is opened or brought into focus
        /// </summary>
        public delegate void OpenDeviceStatusElementDelegate(object sender, Type deviceType);

        #endregion
    }

    /// <summary>
    /// Device status element showing a status LED and a device image
    /// </summary>
    public partial class NavDeviceStatusPanelElement : UserControl
    {
        /// <summary>
        /// Current flags value; it starts at the enum's zero value and the constructor never sets
        /// it, so the picture boxes keep their designer images until a different value is assigned.
        /// </summary>
        private LedState m_LedState;

        //Status Element Images
        readonly Image m_LedImageDisabled = ImageProvider.GetLedImage(ImageProvider.LedState.Disabled);
        /// <summary>
        /// These LED images, like the disabled one above, are fetched once per tile when it is
        /// constructed; DeviceState and TimerUpdate only swap these references into m_StatusLed.
        /// </summary>
        readonly Image m_LedImageGreen = ImageProvider.GetLedImage(ImageProvider.LedState.Enabled);
        readonly Image m_LedImageGreenCloaked = ImageProvider.GetLedImage(ImageProvider.LedState.Enabled | ImageProvider.LedState.Cloaked);
        readonly Image m_LedImageGreenInit = ImageProvider.GetLedImage(ImageProvider.LedState.Enabled | ImageProvider.LedState.Blink);
        readonly Image m_LedImageAmber = ImageProvider.GetLedImage(ImageProvider.LedState.Amber);
        readonly Image m_LedImageAmberCloaked = ImageProvider.GetLedImage(ImageProvider.LedState.Amber | ImageProvider.LedState.Cloaked);
        readonly Image m_LedImageRed = ImageProvider.GetLedImage(ImageProvider.LedState.Fault);
        readonly Image m_LedImageRedCloaked = ImageProvider.GetLedImage(ImageProvider.LedState.Fault | ImageProvider.LedState.Cloaked);

        //Device Gui Images
        private Image m_DeviceEnabledImage = null;
        /// <summary>
        /// Both device images are used only outside deployment mode, and the enabled one is shown
        /// for every state except Disabled, including amber and fault.
        /// </summary>
        private Image m_DeviceDisabledImage = null;

        #region Deployment Constants

        /// <summary>
        /// Backing field for IsDeploymentDevice; it selects which branch of the DeviceState setter
        /// runs.
        /// </summary>
        private bool m_isDeploymentDevice = false;
        //** Deployment device gui images
        //  1. Up device in closed position
        private Image m_deploymentUpClosedEnabledImage;
        private Image m_deploymentUpClosedDisabledImage;
        //  2. Up device in open position
        private Image m_deploymentUpOpenEnabledImage;
        private Image m_deploymentUpOpenDisabledImage;
        //  3. Down device in open position
        private Image m_deploymentDownOpenEnabledImage;
        private Image m_deploymentDownOpenDisabledImage;
        //  4. Device fault
        private Image m_deploymentFaultImage;

        /// <summary>
        /// Shown in deployment mode when the state has both Up and Down, or both Closed and Down.
        /// </summary>
        private Image m_deploymentUpOpenDownEnabledImage;
        /// <summary>
        /// Shown in deployment mode for Amber when neither Fault nor Disabled is set.
        /// </summary>
        private Image m_deploymentAmberEnabledImage;

        #endregion Deployment Constants

        /// <summary>
        /// Constructor
        /// </summary>
        public NavDeviceStatusPanelElement()
        {
            InitializeComponent();
            // Goes through the property rather than the field so the LED and device boxes start
            // visible and the deployment box starts hidden.
            IsDeploymentDevice = false; // the default is false
        }

        /// <summary>
        /// Gets and sets whether to display the separator or not
        /// </summary>
        public bool ShowSeparator { get; set; } = true;

        /// <summary>
        /// Gives all three picture boxes the same tooltip, so it appears over whichever boxes the
        /// current mode leaves visible.
        /// </summary>
        public void SetToolTipText(string s)
        {
            m_ToolTip.SetToolTip(m_StatusLed, s);
            m_ToolTip.SetToolTip(m_DeviceImage, s);
            m_ToolTip.SetToolTip(m_DeploymentDevicePictureBox, s);
        }

        /// <summary>
        /// Event to notify when device needs to be opened or brought into focus
        /// </summary>
        public event OpenDeviceStatusElementDelegate OpenDeviceStatusElementEvent;

        #region Metadata

        /// <summary>
        /// Gets and sets the device name
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// Gets and sets the Device Type. Avoids extra nasty casting!
        /// </summary>
        [Browsable(false)]
        public Type DeviceType { get; set; }

        #endregion

        #region Device image information

        /// <summary>
        /// Gets and sets the device enabled image
        /// </summary>
        public Image DeviceEnabledImage
        {
            get
            {
                return m_DeviceEnabledImage;

            }
            set
            {
                m_DeviceEnabledImage = value;
                // The DeviceState setter ignores a value equal to the current one, so the state is
                // set to the zero value and back to force its branches to run again and show the
                // new image; if the state already is the zero value, both assignments do nothing
                // and the box keeps its old image.
                LedState tempDeviceState = DeviceState;
                DeviceState = default(LedState);
                DeviceState = tempDeviceState;
            }
        }

        /// <summary>
        /// Gets and sets the device disabled image
        /// </summary>
        public Image DeviceDisabledImage
        {
            get
            {
                return m_DeviceDisabledImage;
            }
            set
            {
                m_DeviceDisabledImage = value;
                LedState tempDeviceState = DeviceState;
                DeviceState = default(LedState);
                DeviceState = tempDeviceState;
            }
        }

        #endregion

        /// <summary>
        /// Uses the same store-then-reapply pattern as DeviceEnabledImage, as do all the deployment
        /// image properties below.
        /// </summary>
        public Image DeploymentUpOpenDown_EnabledImage
        {
            get { return m_deploymentUpOpenDownEnabledImage; }
            set
            {
                m_deploymentUpOpenDownEnabledImage = value;
                LedState tempDeviceState = DeviceState;
                DeviceState = default(LedState);
                DeviceState = tempDeviceState;
            }
        }

        /// <summary>
        /// Shown in deployment mode for Amber unless Fault or Disabled is also set.
        /// </summary>
        public Image DeploymentAmber_EnabledImage
        {
            get { return m_deploymentAmberEnabledImage; }
            set
            {
                m_deploymentAmberEnabledImage = value;
                LedState tempDeviceState = DeviceState;
                DeviceState = default(LedState);
                DeviceState = tempDeviceState;
            }
        }

        public Image DeploymentUpClosed_EnabledImage
        {
            get { return m_deploymentUpClosedEnabledImage; }
            set
            {
                m_deploymentUpClosedEnabledImage = value;
                LedState tempDeviceState = DeviceState;
                DeviceState = default(LedState);
                DeviceState = tempDeviceState;
            }
        }
        /// <summary>
        /// Shown whenever Disabled is set in deployment mode and used as the off frame of
        /// TimerUpdate; Disabled also hides the whole tile.
        /// </summary>
        public Image DeploymentUpClosed_DisabledImage
        {
            get { return m_deploymentUpClosedDisabledImage; }
            set
            {
                m_deploymentUpClosedDisabledImage = value;
                LedState tempDeviceState = DeviceState;
                DeviceState = default(LedState);
                DeviceState = tempDeviceState;
            }
        }

        /// <summary>
        /// Shown for Up when none of Fault, Disabled, Amber, Down or Closed is set.
        /// </summary>
        public Image DeploymentUpOpen_EnabledImage
        {
            get { return m_deploymentUpOpenEnabledImage; }
            set
            {
                m_deploymentUpOpenEnabledImage = value;
                LedState tempDeviceState = DeviceState;
                DeviceState = default(LedState);
                DeviceState = tempDeviceState;
            }
        }
        public Image DeploymentUpOpen_DisabledImage
        {
            get { return m_deploymentUpOpenDisabledImage; }
            set
            {
                m_deploymentUpOpenDisabledImage = value;
                LedState tempDeviceState = DeviceState;
                DeviceState = default(LedState);
                DeviceState = tempDeviceState;
            }
        }

        public Image DeploymentDownOpen_EnabledImage
        {
            get { return m_deploymentDownOpenEnabledImage; }
            set
            {
                m_deploymentDownOpenEnabledImage = value;
                LedState tempDeviceState = DeviceState;
                DeviceState = default(LedState);
                DeviceState = tempDeviceState;
            }
        }
        public Image DeploymentDownOpen_DisabledImage
        {
            get { return m_deploymentDownOpenDisabledImage; }
            set
            {
                m_deploymentDownOpenDisabledImage = value;
                LedState tempDeviceState = DeviceState;
                DeviceState = default(LedState);
                DeviceState = tempDeviceState;
            }
        }
        /// <summary>
        /// Shown for any state with Fault and used as the on frame of TimerUpdate for every
        /// flashing state in deployment mode, including Enabled with Blink.
        /// </summary>
        public Image DeploymentFaultImage
        {
            get { return m_deploymentFaultImage; }
            set
            {
                m_deploymentFaultImage = value;
                LedState tempDeviceState = DeviceState;
                DeviceState = default(LedState);
                DeviceState = tempDeviceState;
            }
        }

        #region Device performance, state and status information 
        /// <summary>
        /// is this a deployment device
        /// </summary>
        public bool IsDeploymentDevice
        {
            get { return m_isDeploymentDevice; }
            set
            {
                // This only stores the mode and swaps which boxes are visible; the current
                // DeviceState is not applied again, so the mode must be set before the state, or
                // the newly shown boxes keep whatever image they last held.
                m_isDeploymentDevice = value;
                m_DeviceImage.Visible = !m_isDeploymentDevice;
                m_StatusLed.Visible = !m_isDeploymentDevice;
                m_DeploymentDevicePictureBox.Visible = m_isDeploymentDevice;
            }
        }

        /// <summary>
        /// Gets and sets the LED state
        /// </summary>
        public LedState DeviceState
        {
            get { return m_LedState; }
            set
            {
                // An equal value returns here without touching any image or Visible, which is why
                // the image setters reset the state first.
                if (m_LedState == value) return;

                m_LedState = value;

                // The first matching test wins, in the order Fault, Disabled, Amber, Up with Down,
                // Closed with Down, Closed, Up, Down. For example, Fault|Up shows the fault image,
                // and Closed|Down shows the up-open-down image rather than the up-closed one. A
                // value matching none of these leaves the image and Visible unchanged.
                if (IsDeploymentDevice)
                {
                    if (m_LedState.HasFlag(LedState.Fault))
                    {
                        m_DeploymentDevicePictureBox.Image = DeploymentFaultImage;
                        Visible = true;
                    }
                    else if (m_LedState.HasFlag(LedState.Disabled))
                    {
                        m_DeploymentDevicePictureBox.Image = DeploymentUpClosed_DisabledImage;
                        // Disabled hides the whole tile, not just the image; a later state from
                        // any other branch makes it visible again.
                        Visible = false;
                    }
                    else if (m_LedState.HasFlag(LedState.Amber))
                    {
                        m_DeploymentDevicePictureBox.Image = DeploymentAmber_EnabledImage;
                        Visible = true;
                    }
                    else if (m_LedState.HasFlag(LedState.Up) && m_LedState.HasFlag(LedState.Down))
                    {
                        m_DeploymentDevicePictureBox.Image = DeploymentUpOpenDown_EnabledImage;
                        Visible = true;
                    }
                    else if (m_LedState.HasFlag(LedState.Closed) && m_LedState.HasFlag(LedState.Down))
                    {
                        m_DeploymentDevicePictureBox.Image = DeploymentUpOpenDown_EnabledImage;
                        Visible = true;
                    }
                    else if (m_LedState.HasFlag(LedState.Closed))
                    {
                        m_DeploymentDevicePictureBox.Image = DeploymentUpClosed_EnabledImage;
                        Visible = true;
                    }
                    else if (m_LedState.HasFlag(LedState.Up))
                    {
                        m_DeploymentDevicePictureBox.Image = DeploymentUpOpen_EnabledImage;
                        Visible = true;
                    }
                    else if (m_LedState.HasFlag(LedState.Down))
                    {
                        m_DeploymentDevicePictureBox.Image = DeploymentDownOpen_EnabledImage;
                        Visible = true;
                    }
                }
                else
                {
                    // Disabled is tested first, then Enabled, Amber and Fault, so Enabled|Fault
                    // shows a green LED. For green, Blink takes priority over Cloaked; for amber
                    // and red, Cloaked picks the cloaked variant. A value with none of these four
                    // flags changes nothing.
                    if (m_LedState.HasFlag(LedState.Disabled))
                    {
                        m_StatusLed.Image = m_LedImageDisabled;
                        // This is the only case that uses the disabled device image.
                        m_DeviceImage.Image = m_DeviceDisabledImage;
                        Visible = false;
                    }
                    else if (m_LedState.HasFlag(LedState.Enabled))
                    {
                        if (m_LedState.HasFlag(LedState.Blink))
                        {
                            m_StatusLed.Image = m_LedImageGreenInit;
                            m_DeviceImage.Image = m_DeviceEnabledImage;
                        }
                        else if (m_LedState.HasFlag(LedState.Cloaked))
                        {
                            m_StatusLed.Image = m_LedImageGreenCloaked;
                            m_DeviceImage.Image = m_DeviceEnabledImage;
                        }
                        else
                        {
                            m_StatusLed.Image = m_LedImageGreen;
                            m_DeviceImage.Image = m_DeviceEnabledImage;
                        }
                        Visible = true;
                    }
                    else if (m_LedState.HasFlag(LedState.Amber))
                    {
                        if (m_LedState.HasFlag(LedState.Cloaked))
                        {
                            m_StatusLed.Image = m_LedImageAmberCloaked;
                            m_DeviceImage.Image = m_DeviceEnabledImage;
                        }
                        else
                        {
                            m_StatusLed.Image = m_LedImageAmber;
                            m_DeviceImage.Image = m_DeviceEnabledImage;
                        }
                        Visible = true;
                    }
                    else if (m_LedState.HasFlag(LedState.Fault))
                    {
                        if (m_LedState.HasFlag(LedState.Cloaked))
                        {
                            m_StatusLed.Image = m_LedImageRedCloaked;
                            m_DeviceImage.Image = m_DeviceEnabledImage;
                        }
                        else
                        {
                            m_StatusLed.Image = m_LedImageRed;
                            m_DeviceImage.Image = m_DeviceEnabledImage;
                        }
                        Visible = true;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Called periodically to flash the LED when a device is initialising or in fault
        /// </summary>
        /// <param name="state">state flag</param>
        public void TimerUpdate(bool state)
        {
            // Flashing happens only for these three exact values; a combination such as
            // Enabled|Blink|Cloaked or Fault|Up fails the equality tests and stays still.
            if ((DeviceState == (LedState.Enabled | LedState.Blink))
                || (DeviceState == LedState.Fault)
                || (DeviceState == (LedState.Fault | LedState.Cloaked)))
            {
                // True draws the on frame and false the off frame. In LED mode the on frame uses
                // the plain red LED even for Fault|Cloaked, so a cloaked fault flashes without its
                // cloaked image.
                if (state)
                {
                    if (IsDeploymentDevice)
                    {
                        // In deployment mode the on frame is the fault image for all three values,
                        // including Enabled|Blink.
                        m_DeploymentDevicePictureBox.Image = DeploymentFaultImage;
                    }
                    else
                    {
                        //flip the led state for transitioning state machine devices based on its initialised state
                        if (DeviceState == (LedState.Enabled | LedState.Blink))
                            m_StatusLed.Image = m_LedImageGreenInit;
                        else
                            m_StatusLed.Image = m_LedImageRed;
                    }
                }
                else
                {
                    // The off frame sets both boxes whatever the mode, so the hidden box's image
                    // is overwritten too, and the next on frame restores only the box for the
                    // current mode.
                    m_DeploymentDevicePictureBox.Image = DeploymentUpClosed_DisabledImage;
                    m_StatusLed.Image = m_LedImageDisabled;
                }
            }
        }

        /// <summary>
        /// Hides the base class implementation which had problems with
        /// LifeTime services when control testing, no matter what is returned?? Weird!!
        /// </summary>
        /// <returns></returns>
        public override object InitializeLifetimeService()
        {
            // Returning null gives this MarshalByRefObject an unlimited remoting lease, so it is
            // not disconnected when a lease expires.
            return null;
        }

        #region Events

        /// <summary>
        /// On Double Click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NavDeviceStatusPanelElement_DoubleClick(object sender, EventArgs e)
        {
            // Every double-click handler raises the same event with this tile and DeviceType; with
            // no subscribers nothing happens, and DeviceType is null if it was never set.
            OpenDeviceStatusElementEvent?.Invoke(this, DeviceType);
        }

        /// <summary>
        /// Status LED Double Click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_StatusLed_DoubleClick(object sender, EventArgs e)
        {
            // A double-click on a child box does not reach the tile's own DoubleClick event, so
            // each box needs its own handler.
            OpenDeviceStatusElementEvent?.Invoke(this, DeviceType);
        }

        /// <summary>
        /// Device Image Double Click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_DeviceImage_DoubleClick(object sender, EventArgs e)
        {
            OpenDeviceStatusElementEvent?.Invoke(this, DeviceType);
        }


        /// <summary>
        /// drawing event
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The separator sits at x 38, just right of the 32-pixel boxes that start at x 2; with
            // the fixed height of 58, it runs from y 3 to 55.
            if (ShowSeparator)
            {
                Point point = new Point(38, 3);
                Point point2 = new Point(38, ClientRectangle.Height - 3);
                using (Pen pen = new Pen(Color.FromArgb(30, 30, 30), 1))
                {
                    e.Graphics.DrawLine(pen, point, point2);
                }
            }
            // Drawing before base.OnPaint lets Paint event handlers draw over the separator.
            base.OnPaint(e);
        }
        #endregion

        private void m_DeploymentDevicePictureBox_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // The deployment box is wired through MouseDoubleClick rather than DoubleClick but
            // raises the same event.
            OpenDeviceStatusElementEvent?.Invoke(this, DeviceType);
        }
    }
}
