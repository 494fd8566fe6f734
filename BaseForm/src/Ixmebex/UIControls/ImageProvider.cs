/*
 * Supplies every picture the screens show: button and toolbar images, alarm and event icons, LED
 * lamps, job tree icons, hardware pictures and the WPF versions of the tree icons. The pictures
 * are drawn here with GDI+ (tick, cross, lamps, alarm triangles, padlocks, play and record
 * marks...), the many item icons as a rounded badge with a short abbreviation of the item's name,
 * all in the colours of the colour scheme set in ColorScheme, so a night scheme gives dimmer
 * pictures. Every call returns a new bitmap that the caller owns. Image lists keep a fixed order
 * that the screens index into: the job list holds the 45 first image types and then their greyed
 * (cloaked) forms, the alarms list critical, high, low, expand, collapse, warning, information and
 * the acknowledged mark, the events list the eight event kinds of the events viewer.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Ixmebex.Colours;

namespace Ixmebex.UIControls
{
    public static class ImageProvider
    {
        /// <summary>
        /// Image sizes; the value is the size in pixels.
        /// </summary>
        public enum ImageSize
        {
            Small = 16,
            Size16 = 16,
            Size16x16 = 16,
            SIZE_16 = 16,
            History = 16,
            Size20 = 20,
            Medium = 24,
            Normal = 24,
            Size24x24 = 24,
            Icon24x24 = 24,
            Large = 32,
            eLarge = 32,
            SIZE_32 = 32,
            Icon32x32 = 32,
            High = 64
        }

        public enum ImageState
        {
            Enabled = 0,
            ENABLED = Enabled,
            Normal = Enabled,
            NormalState = Enabled,
            Undamaged = Enabled,
            Unselected = Enabled,
            Disabled = 1
        }

        [Flags]
        public enum LedState
        {
            Unknown = 0,
            Disabled = 0x1,
            Enabled = 0x2,
            Amber = 0x4,
            Fault = 0x8,
            Cloaked = 0x10,
            Blink = 0x20,
            LED_OFF = 0x40,
            INACTIVE = 0x80,
            DISCONNECTED = 0x100,
            ERROR = 0x200,
            MISSING = 0x400,
            NOTUSED = 0x800,
            NOT_TRACKED = 0x1000,
            Up = 0x2000,
            Down = 0x4000,
            Closed = 0x8000
        }

        /// <summary>
        /// Job and device icons. The first 45 values are the job tree's image list indices.
        /// </summary>
        public enum ImageType
        {
            None = 0,
            World, Array, Rig, Ship, ROV, Structure, AUV, Towfish, USV,
            Beacon, Transceiver, Position, PitchRoll, ERA, Heading, TOD, RCD, SystemStatus, AlarmReport,
            Guidance, DeploymentMachine, SignalTower, SoundSpeed, NavController, PAN, INS, Depth, WayPoint, DepthThreshold,
            VehicleReferencePoint, Base, SurveyVessel, Project, Incomplete, NotDefined, NoState, Unknown, TrackObj, Compass,
            Azimuth, SimpleDot, Checked, UnCheckedBox, EventDevice,
            GreenLED = 45, RedLED, BeaconStateCalibrated, BeaconStateUncalibrated, Lion, TrafINSDepthThreshold, TrafINSWayPoint, WAY_INPUT,
            CPC, CPD, CPH, CPR, CPS, CTM, CTR, CTT, CTU, CTV, CTW, CTX, CUM, XBR, XSS, XTS, XUG, XUL,

            WorldFrame = World, World_RF = World,
            Array_RF = Array,
            RigFrame = Rig, Rig_RF = Rig,
            ShipFrame = Ship, Ship_RF = Ship,
            ROVFrame = ROV, ROV_RF = ROV,
            StructureFrame = Structure, Structure_RF = Structure,
            AUVFrame = AUV, AUV_RF = AUV,
            TowfishFrame = Towfish, Towfish_RF = Towfish,
            USVFrame = USV, USV_RF = USV,
            BeaconDevice = Beacon,
            TransceiverDevice = Transceiver, ImageTypeTransceiver = Transceiver,
            PositionDevice = Position, ImageTypeGPS = Position,
            PitchRollDevice = PitchRoll, ImageTypeAttitude = PitchRoll,
            ERADevice = ERA,
            HeadingDevice = Heading, ImageTypeHeading = Heading,
            TODDevice = TOD,
            RCDDevice = RCD,
            SystemStatusDevice = SystemStatus,
            AlarmDevice = AlarmReport,
            GuidanceDevice = Guidance,
            DeploymentMachineDevice = DeploymentMachine,
            SignalTowerDevice = SignalTower,
            SoundSpeedDevice = SoundSpeed,
            NavControllerDevice = NavController, ImageTypeNCU = NavController,
            PANDevice = PAN,
            InertialDevice = INS, ImageTypeINS = INS,
            Waypoint = WayPoint,
            VehicleReferencePointFrame = VehicleReferencePoint
        }

        public enum WpfImageIndex
        {
            Unknown_16, SystemDevice_16, StatusBadgeNone,
            IconWorldRef16, IconArray16, IconRigRef16, IconShipRef16, IconShipYellow16, IconROV16, IconStructureRef16,
            IconAUVRef16, IconAUVRef, IconTowfishRef16, IconUSVRef16, IconBeaconRef16, IconTranceiver16, IconPosition16,
            IconPitchRoll16, IconHeading16, IconUSBL16, IconSRD16, IconSystemStatus16, IconAlarmReport16, IconWinch16,
            IconSignalTower16, IconSVP16, IconNavController16, IconPAN16, IconINS_Inertial16, IconDepth16, IconFlagBlack16,
            IconLayer16, IconRodVRP16, IconManualInput16, IconEventMarker16, IconGenericUSBSerial16,
            IconFrameIncomplete, IconFrameWorldRf, IconVesselFrame, IconRigFrame, IconRovFrame, IconStructureFrame,
            IconToweFishReferenceFrame, IconUSVReferenceFrame, IconRedGlobe, IconResetToArray, IconErase1,
            IconTierAlarms8, IconTierDeploymentMachine, IconTierGuidanaceSystem, IconTierSystem_status,
            IconCPC, IconCPD, IconCPH, IconCPR, IconCPS, IconCPZ, IconCSW, IconCTE, IconCTT, IconCTV, IconXPB, IconXPQ, IconXPZ,
            AlarmReport_gif, BWC_gif, DeploymentMachine_gif, DepthSensor_gif, GNSS_Receiver_gif, HeadingSensor_gif,
            LongReachTransceiver_gif, PAN_CMD_gif, RedundantAdaptermk2_gif, RemoteControl_gif, SignalTower_gif,
            SoundSpeedSensor_gif, SystemStatus_gif, TimeOfDay_gif
        }

        public enum eHardwareType
        {
            Transceiver, TransceiverUSBL, TransceiverTrackStarUSBL, TransceiverGemini, TransceiverGeminiHighPower, Transceiver6G,
            Tcvr6GDual, Proteus, HPC, HPT, HPT5k, HPT6G, HPT7kOr10k, GDT4, GDTNew, GDT6000New, GDT8000New, NewNavGDT,
            RovNavOld, ROVNAV6, MRT, SMS7000Class, Scout300, DeNovo, WIDT, WICS, WIWeightBlue, CamerasPixelFly,
            TransparentBlackCircle
        }

        public enum SpatialEditorCRPImageType
        {
            ocNone, ocWorldCRP, ocArrayCRP, ocRigCRP, ocShipCRP, ocROVCRP, ocStructureCRP, ocAUVCRP, ocTowfishCRP, ocUSVCRP,
            ocBeaconCRP, ocTransceiverCRP, ocPositionCRP, ocPitchRollCRP, ocHeadingCRP, ocDepthCRP, ocINSCRP, ocPANCRP,
            ocTODCRP, ocRCDCRP, ocSystemCRP, ocAlarmCRP, ocGuidanceCRP, ocNavigationSystemCRP, ocVehiclePointCRP
        }

        private const int c_nJobImageCount = 45;
        private const int c_nWaitFrames = 12;

        private static int s_nColorScheme = ApplicationColours.MaxSchemes - 1;
        private static SchemeColours s_Scheme = new SchemeColours(1.0);

        /// <summary>
        /// The colour scheme the pictures are drawn for (0 darkest to MaxSchemes - 1 brightest).
        /// </summary>
        public static int ColorScheme
        {
            get { return s_nColorScheme; }
            set
            {
                s_nColorScheme = Math.Max(0, Math.Min(ApplicationColours.MaxSchemes - 1, value));
                s_Scheme = new SchemeColours((double)s_nColorScheme / (ApplicationColours.MaxSchemes - 1));
            }
        }

        /// <summary>
        /// The product name, set once at start-up.
        /// </summary>
        public static string sAppName { get; set; }

        #region Toolbar and button images

        public static Bitmap GetTickImage() { return Draw(32, 32, (g, r) => Tick(g, r, Tone(Color.LimeGreen))); }
        public static Bitmap GetApply() { return GetTickImage(); }
        public static Bitmap GetCancelImage() { return Draw(32, 32, (g, r) => Cross(g, r, Tone(Color.Red))); }
        public static Bitmap GetCloseImage() { return Draw(32, 32, (g, r) => Cross(g, r, Fore)); }
        public static Bitmap GetShutdownImage() { return Draw(32, 32, (g, r) => Power(g, r, Tone(Color.Red))); }
        public static Bitmap GetClockImage() { return Draw(24, 24, (g, r) => Clock(g, r, Fore)); }
        public static Bitmap GetDayNightImage() { return Draw(32, 32, (g, r) => DayNight(g, r, Tone(Color.Gold))); }
        public static Bitmap GetLocked24x24() { return Draw(24, 24, (g, r) => Padlock(g, r, Tone(Color.Orange), true)); }
        public static Bitmap GetUnlocked24x24() { return Draw(24, 24, (g, r) => Padlock(g, r, Fore, false)); }
        public static Bitmap GetPrinter32x32Image() { return Draw(32, 32, (g, r) => Printer(g, r, Fore)); }
        public static Bitmap GetMagnifyingGlassImage() { return Draw(24, 24, (g, r) => Magnifier(g, r, Fore)); }
        public static Bitmap GetStartRecordingImage() { return Draw(32, 32, (g, r) => Disc(g, r, Tone(Color.Red))); }
        public static Bitmap GetStopRecordingImage() { return Draw(32, 32, (g, r) => Square(g, r, Fore)); }
        public static Bitmap GetEventPlayImage() { return Draw(24, 24, (g, r) => Play(g, r, Tone(Color.LimeGreen))); }
        public static Bitmap GetEventPauseImage() { return Draw(24, 24, (g, r) => Pause(g, r, Fore)); }
        public static Bitmap GetUndo24x24() { return Draw(24, 24, (g, r) => Circular(g, r, Fore, false)); }
        public static Bitmap GetUndo32x32() { return Draw(32, 32, (g, r) => Circular(g, r, Fore, false)); }
        public static Bitmap GetResetImage20x20() { return Draw(20, 20, (g, r) => Circular(g, r, Fore, true)); }
        public static Bitmap GetResetREDImage20x20() { return Draw(20, 20, (g, r) => Circular(g, r, Tone(Color.Red), true)); }
        public static Bitmap GetResetView16x16() { return Draw(16, 16, (g, r) => Circular(g, r, Fore, true)); }
        public static Bitmap GetBuzzerOn() { return Draw(24, 24, (g, r) => Buzzer(g, r, Tone(Color.Orange), true)); }
        public static Bitmap GetBuzzerOff() { return Draw(24, 24, (g, r) => Buzzer(g, r, Fore, false)); }
        public static Bitmap GetExportImage() { return Draw(32, 32, (g, r) => Arrow(g, r, Fore)); }
        public static Bitmap GetManualCommandSendImage() { return Draw(32, 32, (g, r) => Arrow(g, r, Tone(Color.LimeGreen))); }
        public static Bitmap GetGreenGradient() { return Gradient(Color.LimeGreen); }
        public static Bitmap GetOrangeGradient() { return Gradient(Color.Orange); }
        public static Bitmap GetRedGradient() { return Gradient(Color.Red); }

        public static Bitmap GetCalculatorImage() { return BadgeImage(32, 32, "+-", Fore); }
        public static Bitmap GetCalculatorDisabledImage() { return BadgeImage(32, 32, "+-", Grey); }
        public static Bitmap GetCalibrate16x16() { return BadgeImage(16, 16, "C", Fore); }
        public static Bitmap GetCalibrate20x20() { return BadgeImage(20, 20, "C", Fore); }
        public static Bitmap GetSetAll20x20() { return BadgeImage(20, 20, "A", Fore); }
        public static Bitmap GetEditProperties24x24() { return BadgeImage(24, 24, "Ed", Fore); }
        public static Bitmap GetTransform14x14() { return BadgeImage(14, 14, "T", Fore); }
        public static Bitmap GetDepthSortImage16x16() { return BadgeImage(16, 16, "D", Fore); }
        public static Bitmap GetPoweredDownHintImage24x24() { return Draw(24, 24, (g, r) => Power(g, r, Grey)); }
        public static Bitmap GetSaveToDatabaseImage() { return BadgeImage(32, 32, "DB", Fore); }
        public static Bitmap GetQuickTrackImage() { return BadgeImage(32, 32, "QT", Fore); }
        public static Bitmap GetToggleCompactWindowImage() { return BadgeImage(24, 24, "[]", Fore); }
        public static Bitmap GetFileIconASmallImage() { return BadgeImage(16, 16, "F", Fore); }
        public static Bitmap GetFileIconALargeImage() { return BadgeImage(32, 32, "F", Fore); }
        public static Bitmap GetShapeIconSmallImage() { return BadgeImage(16, 16, "Sh", Fore); }
        public static Bitmap GetShapeIconLargeImage() { return BadgeImage(32, 32, "Sh", Fore); }
        public static Bitmap GetSSPIconSmallImage() { return BadgeImage(16, 16, "SV", Fore); }
        public static Bitmap GetSSPIconLargeImage() { return BadgeImage(32, 32, "SVP", Fore); }
        public static Bitmap GetGetGenericImage70x50() { return BadgeImage(70, 50, "Get", Fore); }
        public static Bitmap GetForceFullUpdate70x50() { return BadgeImage(70, 50, "Update", Fore); }
        public static Bitmap Get_GetINSImage30x50() { return BadgeImage(30, 50, "Get", Fore); }
        public static Bitmap Get_SetINSImage30x50() { return BadgeImage(30, 50, "Set", Fore); }
        public static Bitmap GetCasiusLogoImage() { return BadgeImage(120, 40, "CASIUS", Fore); }
        public static Bitmap GetLodestarOffsetsGraphic() { return OffsetsGraphic("INS"); }
        public static Bitmap GetScout5GOffsetsGraphic() { return OffsetsGraphic("AHRS"); }
        public static Bitmap GetHPT3000OffsetsGraphic() { return OffsetsGraphic("HPT"); }

        public static Bitmap GetJobEditImage() { return BadgeImage(32, 32, "Job", Fore); }
        public static Bitmap GetViewReportsImage() { return BadgeImage(32, 32, "Rep", Fore); }
        public static Bitmap GetViewBeaconsImage() { return BadgeImage(32, 32, "Bcn", Fore); }
        public static Bitmap GetBeaconsImage32x32() { return BadgeImage(32, 32, "Bcn", Fore); }
        public static Bitmap GetBeaconsImage32x32Disabled() { return BadgeImage(32, 32, "Bcn", Grey); }
        public static Bitmap GetViewCommsImage() { return BadgeImage(32, 32, "Com", Fore); }
        public static Bitmap GetViewCommsTableImage() { return BadgeImage(32, 32, "Tbl", Fore); }
        public static Bitmap GetViewEventsImage() { return BadgeImage(32, 32, "Evt", Fore); }
        public static Bitmap GetViewEnvironmentalImage() { return BadgeImage(32, 32, "Env", Fore); }
        public static Bitmap GetViewINSToolImage() { return BadgeImage(32, 32, "INS", Fore); }

        #endregion

        #region Alarm and event images

        public static Bitmap GetCriticalAlarmImage(ImageSize size) { return Draw(Px(size), Px(size), (g, r) => AlarmTriangle(g, r, Tone(Color.Red))); }
        public static Bitmap GetMajorAlarmImage(ImageSize size) { return Draw(Px(size), Px(size), (g, r) => AlarmTriangle(g, r, Tone(Color.Orange))); }
        public static Bitmap GetMinorAlarmImage(ImageSize size) { return Draw(Px(size), Px(size), (g, r) => AlarmTriangle(g, r, Tone(Color.Yellow))); }
        public static Bitmap GetEmptyAlarmImage(ImageSize size) { return Draw(Px(size), Px(size), (g, r) => AlarmOutline(g, r, Fore)); }
        public static Bitmap GetAcknowledgedAlarmOverlayImage(ImageSize size) { return Draw(Px(size), Px(size), (g, r) => Tick(g, new Rectangle(r.X + (r.Width / 2), r.Y + (r.Height / 2), r.Width / 2, r.Height / 2), Tone(Color.LimeGreen))); }

        /// <summary>
        /// Critical, high, low, expand, collapse, system warning, system information and the
        /// acknowledged mark, in that order.
        /// </summary>
        public static ImageList GetAlarmsTableList(ImageSize size)
        {
            int px = Px(size);
            return MakeList(px,
                GetCriticalAlarmImage(size), GetMajorAlarmImage(size), GetMinorAlarmImage(size),
                Draw(px, px, (g, r) => PlusMinus(g, r, Fore, true)), Draw(px, px, (g, r) => PlusMinus(g, r, Fore, false)),
                Draw(px, px, (g, r) => AlarmTriangle(g, r, Tone(Color.Gold))), BadgeImage(px, px, "i", Fore),
                GetAcknowledgedAlarmOverlayImage(size));
        }

        /// <summary>
        /// Critical, high and low alarms, system warning, system information, user transaction,
        /// debug trace and acoustic information, in that order.
        /// </summary>
        public static ImageList GetEventsListImages(ImageSize size)
        {
            int px = Px(size);
            return MakeList(px,
                GetCriticalAlarmImage(size), GetMajorAlarmImage(size), GetMinorAlarmImage(size),
                Draw(px, px, (g, r) => AlarmTriangle(g, r, Tone(Color.Gold))), BadgeImage(px, px, "i", Fore),
                BadgeImage(px, px, "U", Fore), BadgeImage(px, px, "D", Grey), BadgeImage(px, px, "A", Tone(Color.LightSkyBlue)));
        }

        /// <summary>
        /// The help browser's tree: closed and open book, page, and the closed and open folders
        /// at indices 5 and 6.
        /// </summary>
        public static ImageList GetBrowserImageList(ImageSize size)
        {
            int px = Px(size);
            return MakeList(px,
                BadgeImage(px, px, "B", Fore), BadgeImage(px, px, "B", Tone(Color.LightSkyBlue)), BadgeImage(px, px, "P", Fore),
                BadgeImage(px, px, "?", Fore), BadgeImage(px, px, "!", Fore),
                BadgeImage(px, px, "+", Fore), BadgeImage(px, px, "-", Fore));
        }

        #endregion

        #region LEDs and deployment machine

        public static Bitmap GetLedImage(LedState state)
        {
            Color colour;
            if ((state & (LedState.Fault | LedState.ERROR)) != 0)
            {
                colour = Color.Red;
            }
            else if ((state & (LedState.DISCONNECTED | LedState.MISSING)) != 0)
            {
                colour = Color.DarkRed;
            }
            else if ((state & LedState.Amber) != 0)
            {
                colour = Color.Orange;
            }
            else if ((state & LedState.Enabled) != 0)
            {
                colour = Color.LimeGreen;
            }
            else if ((state & LedState.NOT_TRACKED) != 0)
            {
                colour = Color.SlateGray;
            }
            else
            {
                colour = Color.FromArgb(64, 64, 64);
            }

            bool bRing = (state & LedState.Cloaked) != 0;
            bool bBlink = (state & LedState.Blink) != 0;
            return Draw(16, 16, (g, r) =>
            {
                if (bRing)
                {
                    Ring(g, r, Tone(colour));
                }
                else
                {
                    Disc(g, r, Tone(colour));
                }
                if (bBlink)
                {
                    Disc(g, new Rectangle(r.X + (r.Width / 3), r.Y + (r.Height / 3), r.Width / 3, r.Height / 3), Color.White);
                }
            });
        }

        public static Bitmap GetDeploymentUpOpen(ImageState state) { return Deployment(true, true, false, state, Color.LimeGreen); }
        public static Bitmap GetDeploymentUpClosed(ImageState state) { return Deployment(true, false, false, state, Color.LimeGreen); }
        public static Bitmap GetDeploymentDownOpen(ImageState state) { return Deployment(false, true, false, state, Color.LimeGreen); }
        public static Bitmap GetDeploymentUpOpenDown(ImageState state) { return Deployment(true, true, true, state, Color.LimeGreen); }
        public static Bitmap GetDeploymentAmber(ImageState state) { return Deployment(true, true, true, state, Color.Orange); }
        public static Bitmap GetDeploymentFault(ImageState state) { return Deployment(true, true, true, state, Color.Red); }

        #endregion

        #region Job, hardware and spatial editor images

        public static Bitmap GetJobImage(ImageType type, ImageSize size, ImageState state)
        {
            int px = Px(size);
            Color colour = (state == ImageState.Disabled) ? Grey : JobColour(type);
            switch (type)
            {
                case ImageType.None:
                case ImageType.NotDefined:
                case ImageType.NoState:
                    return new Bitmap(px, px);
                case ImageType.SimpleDot:
                    return Draw(px, px, (g, r) => Disc(g, new Rectangle(r.X + (r.Width / 4), r.Y + (r.Height / 4), r.Width / 2, r.Height / 2), colour));
                case ImageType.GreenLED:
                    return Draw(px, px, (g, r) => Disc(g, r, Tone(Color.LimeGreen)));
                case ImageType.RedLED:
                    return Draw(px, px, (g, r) => Disc(g, r, Tone(Color.Red)));
                case ImageType.Checked:
                    return Draw(px, px, (g, r) => { Box(g, r, colour); Tick(g, r, colour); });
                case ImageType.UnCheckedBox:
                    return Draw(px, px, (g, r) => Box(g, r, colour));
                default:
                    return BadgeImage(px, px, Abbreviate(type.ToString()), colour);
            }
        }

        /// <summary>
        /// The first 45 image types, then the same 45 greyed as for cloaked items.
        /// </summary>
        public static ImageList GetJobImageList(ImageSize size)
        {
            Image[] images = new Image[2 * c_nJobImageCount];
            for (int i = 0; i < c_nJobImageCount; i++)
            {
                images[i] = GetJobImage((ImageType)i, size, ImageState.Enabled);
                images[i + c_nJobImageCount] = GetJobImage((ImageType)i, size, ImageState.Disabled);
            }
            return MakeList(Px(size), images);
        }

        /// <summary>
        /// The data trace picture that observation nodes carry, greyed for cloaked items.
        /// </summary>
        public static Bitmap GetDataTraceImage(ImageSize size, bool bCloaked)
        {
            Color colour = bCloaked ? Grey : Fore;
            return Draw(Px(size), Px(size), (g, r) =>
            {
                using (Pen pen = new Pen(colour, Math.Max(1f, r.Width / 12f)))
                {
                    g.DrawLines(pen, new[]
                    {
                        new Point(r.Left, r.Bottom - (r.Height / 3)), new Point(r.Left + (r.Width / 3), r.Top + (r.Height / 3)),
                        new Point(r.Left + (2 * r.Width / 3), r.Bottom - (r.Height / 4)), new Point(r.Right, r.Top)
                    });
                }
            });
        }

        public static Bitmap GetHardwareImage(eHardwareType type)
        {
            if (type == eHardwareType.TransparentBlackCircle)
            {
                return Draw(64, 64, (g, r) => Disc(g, r, Color.FromArgb(128, Color.Black)));
            }
            return BadgeImage(96, 64, type.ToString(), Fore);
        }

        public static Bitmap GetJobEditCRPImage(SpatialEditorCRPImageType type)
        {
            if (type == SpatialEditorCRPImageType.ocNone)
            {
                return new Bitmap(24, 24);
            }
            string name = type.ToString().Substring(2);
            return BadgeImage(24, 24, Abbreviate(name.Substring(0, name.Length - 3)), Fore);
        }

        /// <summary>
        /// A 16-pixel icon for the WPF screens; the device pictures (names ending _gif) are 48
        /// pixels.
        /// </summary>
        public static System.Windows.Media.Imaging.BitmapImage GetWpfImage(WpfImageIndex index)
        {
            string name = index.ToString();
            Bitmap bitmap;
            if (name.EndsWith("_gif", StringComparison.Ordinal))
            {
                bitmap = BadgeImage(48, 48, Abbreviate(name.Substring(0, name.Length - 4)), Fore);
            }
            else if (index == WpfImageIndex.StatusBadgeNone)
            {
                bitmap = new Bitmap(16, 16);
            }
            else
            {
                string item = name.StartsWith("Icon", StringComparison.Ordinal) ? name.Substring(4) : name;
                item = item.Replace("16", String.Empty).Replace("_", String.Empty);
                bitmap = BadgeImage(16, 16, Abbreviate(item), Fore);
            }

            using (bitmap)
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                stream.Position = 0;
                System.Windows.Media.Imaging.BitmapImage image = new System.Windows.Media.Imaging.BitmapImage();
                image.BeginInit();
                image.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
                image.Freeze();
                return image;
            }
        }

        #endregion

        #region Animation and combining

        /// <summary>
        /// The frames of the busy animation: a ring of dots with the bright dot stepping round.
        /// </summary>
        public static ImageList GetWaitImageList()
        {
            Image[] frames = new Image[c_nWaitFrames];
            for (int frame = 0; frame < c_nWaitFrames; frame++)
            {
                int lit = frame;
                frames[frame] = Draw(32, 32, (g, r) =>
                {
                    for (int dot = 0; dot < c_nWaitFrames; dot++)
                    {
                        double angle = (2 * Math.PI * dot / c_nWaitFrames) - (Math.PI / 2);
                        int cx = r.X + (r.Width / 2) + (int)(Math.Cos(angle) * r.Width * 0.38);
                        int cy = r.Y + (r.Height / 2) + (int)(Math.Sin(angle) * r.Height * 0.38);
                        int age = (lit - dot + c_nWaitFrames) % c_nWaitFrames;
                        Color colour = Color.FromArgb(Math.Max(40, 255 - (age * 40)), Fore);
                        Disc(g, new Rectangle(cx - 2, cy - 2, 5, 5), colour);
                    }
                });
            }
            return MakeList(32, frames);
        }

        /// <summary>
        /// A grey copy of an image, keeping its transparency.
        /// </summary>
        public static Bitmap CreateGreyScaleImage(Image image)
        {
            Bitmap grey = new Bitmap(image.Width, image.Height);
            using (Graphics g = Graphics.FromImage(grey))
            using (ImageAttributes attributes = new ImageAttributes())
            {
                attributes.SetColorMatrix(new ColorMatrix(new[]
                {
                    new[] { 0.3f, 0.3f, 0.3f, 0f, 0f },
                    new[] { 0.59f, 0.59f, 0.59f, 0f, 0f },
                    new[] { 0.11f, 0.11f, 0.11f, 0f, 0f },
                    new[] { 0f, 0f, 0f, 1f, 0f },
                    new[] { 0f, 0f, 0f, 0f, 1f }
                }));
                g.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
            }
            return grey;
        }

        /// <summary>
        /// Image A with image B drawn over it at the same size.
        /// </summary>
        public static Bitmap AddImageBToImageA(Image imageA, Image imageB)
        {
            Bitmap result = new Bitmap(imageA);
            using (Graphics g = Graphics.FromImage(result))
            {
                g.DrawImage(imageB, new Rectangle(0, 0, result.Width, result.Height));
            }
            return result;
        }

        /// <summary>
        /// Image A with image B drawn over its top-left corner, scaled to the given fraction of A.
        /// </summary>
        public static Bitmap AddImageBToToTopLeftOfImageA(Image imageA, Image imageB, float scale)
        {
            Bitmap result = new Bitmap(imageA);
            using (Graphics g = Graphics.FromImage(result))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(imageB, new Rectangle(0, 0, (int)(result.Width * scale), (int)(result.Height * scale)));
            }
            return result;
        }

        #endregion

        #region Drawing

        private static Color Fore
        {
            get { return s_Scheme.ForeColor; }
        }

        private static Color Grey
        {
            get { return Tone(Color.Gray); }
        }

        private static Color Tone(Color dayColour)
        {
            return s_Scheme.Scale(dayColour);
        }

        private static int Px(ImageSize size)
        {
            return (int)size;
        }

        private static Color JobColour(ImageType type)
        {
            if (type == ImageType.Beacon || type == ImageType.BeaconStateCalibrated)
            {
                return Tone(Color.LimeGreen);
            }
            if (type == ImageType.BeaconStateUncalibrated)
            {
                return Tone(Color.Orange);
            }
            if (type >= ImageType.World && type <= ImageType.USV)
            {
                return Tone(Color.LightSkyBlue);
            }
            return Fore;
        }

        private static Bitmap Draw(int width, int height, Action<Graphics, Rectangle> paint)
        {
            Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                int inset = Math.Max(1, Math.Min(width, height) / 12);
                paint(g, new Rectangle(inset, inset, width - (2 * inset) - 1, height - (2 * inset) - 1));
            }
            return bitmap;
        }

        private static ImageList MakeList(int size, params Image[] images)
        {
            ImageList list = new ImageList();
            list.ColorDepth = ColorDepth.Depth32Bit;
            list.ImageSize = new Size(size, size);
            foreach (Image image in images)
            {
                list.Images.Add(image);
            }
            return list;
        }

        /// <summary>
        /// A short form of a name for a badge: its capitals and digits, or its first two letters.
        /// </summary>
        private static string Abbreviate(string name)
        {
            string capitals = String.Empty;
            foreach (char c in name)
            {
                if (Char.IsUpper(c) || Char.IsDigit(c))
                {
                    capitals += c;
                }
            }
            if (capitals.Length >= 2)
            {
                return capitals.Length > 3 ? capitals.Substring(0, 3) : capitals;
            }
            return name.Length > 2 ? name.Substring(0, 2) : name;
        }

        private static Bitmap BadgeImage(int width, int height, string text, Color colour)
        {
            return Draw(width, height, (g, r) =>
            {
                using (GraphicsPath path = DrawingHelper.RoundedRectangle(r, Math.Max(2, Math.Min(r.Width, r.Height) / 5)))
                using (Pen pen = new Pen(colour, Math.Max(1f, Math.Min(r.Width, r.Height) / 16f)))
                {
                    g.DrawPath(pen, path);
                }

                float fontSize = Math.Max(5f, Math.Min(r.Height * 0.5f, (r.Width * 1.4f) / Math.Max(1, text.Length)));
                using (Font font = new Font(FontFamily.GenericSansSerif, fontSize, FontStyle.Bold, GraphicsUnit.Pixel))
                using (SolidBrush brush = new SolidBrush(colour))
                using (StringFormat format = new StringFormat())
                {
                    format.Alignment = StringAlignment.Center;
                    format.LineAlignment = StringAlignment.Center;
                    format.FormatFlags = StringFormatFlags.NoWrap;
                    g.DrawString(text, font, brush, r, format);
                }
            });
        }

        private static Bitmap Gradient(Color colour)
        {
            Bitmap bitmap = new Bitmap(100, 30);
            using (Graphics g = Graphics.FromImage(bitmap))
            using (LinearGradientBrush brush = new LinearGradientBrush(new Rectangle(0, 0, 100, 30), Tone(colour), DrawingHelper.Blend(Tone(colour), Color.Black, 0.7), LinearGradientMode.Vertical))
            {
                g.FillRectangle(brush, 0, 0, 100, 30);
            }
            return bitmap;
        }

        private static Bitmap OffsetsGraphic(string unit)
        {
            return Draw(300, 200, (g, r) =>
            {
                Point origin = new Point(r.X + (r.Width / 3), r.Y + (2 * r.Height / 3));
                using (Pen axis = new Pen(Fore, 2f))
                using (SolidBrush brush = new SolidBrush(Fore))
                using (Font font = new Font(FontFamily.GenericSansSerif, 12f, GraphicsUnit.Pixel))
                {
                    axis.EndCap = LineCap.ArrowAnchor;
                    g.DrawLine(axis, origin, new Point(origin.X, r.Top + 10));
                    g.DrawLine(axis, origin, new Point(r.Right - 10, origin.Y));
                    g.DrawLine(axis, origin, new Point(origin.X - (r.Width / 4), r.Bottom - 5));
                    g.DrawString("Y (fwd)", font, brush, origin.X + 4, r.Top + 4);
                    g.DrawString("X (stbd)", font, brush, r.Right - 60, origin.Y + 4);
                    g.DrawString("Z (down)", font, brush, origin.X - (r.Width / 4) + 10, r.Bottom - 18);
                    g.DrawString(unit, font, brush, origin.X + 6, origin.Y - 18);
                }
            });
        }

        private static Bitmap Deployment(bool bUp, bool bOpen, bool bDown, ImageState state, Color colour)
        {
            Color tone = (state == ImageState.Disabled) ? Grey : Tone(colour);
            return Draw(32, 32, (g, r) =>
            {
                Rectangle top = new Rectangle(r.X, r.Y, r.Width, r.Height / 3);
                Rectangle middle = new Rectangle(r.X, r.Y + (r.Height / 3), r.Width, r.Height / 3);
                Rectangle bottom = new Rectangle(r.X, r.Y + (2 * r.Height / 3), r.Width, r.Height / 3);
                if (bUp)
                {
                    Triangle(g, top, tone, true);
                }
                if (bOpen)
                {
                    Ring(g, middle, tone);
                }
                else
                {
                    Disc(g, middle, tone);
                }
                if (bDown)
                {
                    Triangle(g, bottom, tone, false);
                }
            });
        }

        private static Pen StrokePen(Rectangle r, Color colour)
        {
            Pen pen = new Pen(colour, Math.Max(1.5f, Math.Min(r.Width, r.Height) / 8f));
            pen.StartCap = LineCap.Round;
            pen.EndCap = LineCap.Round;
            pen.LineJoin = LineJoin.Round;
            return pen;
        }

        private static void Tick(Graphics g, Rectangle r, Color colour)
        {
            using (Pen pen = StrokePen(r, colour))
            {
                g.DrawLines(pen, new[]
                {
                    new Point(r.Left + (r.Width / 6), r.Top + (r.Height / 2)),
                    new Point(r.Left + (2 * r.Width / 5), r.Bottom - (r.Height / 5)),
                    new Point(r.Right - (r.Width / 8), r.Top + (r.Height / 6))
                });
            }
        }

        private static void Cross(Graphics g, Rectangle r, Color colour)
        {
            Rectangle c = Rectangle.Inflate(r, -r.Width / 5, -r.Height / 5);
            using (Pen pen = StrokePen(r, colour))
            {
                g.DrawLine(pen, c.Left, c.Top, c.Right, c.Bottom);
                g.DrawLine(pen, c.Right, c.Top, c.Left, c.Bottom);
            }
        }

        private static void PlusMinus(Graphics g, Rectangle r, Color colour, bool bPlus)
        {
            Box(g, r, colour);
            Rectangle c = Rectangle.Inflate(r, -r.Width / 4, -r.Height / 4);
            using (Pen pen = new Pen(colour, Math.Max(1f, r.Width / 10f)))
            {
                g.DrawLine(pen, c.Left, c.Top + (c.Height / 2), c.Right, c.Top + (c.Height / 2));
                if (bPlus)
                {
                    g.DrawLine(pen, c.Left + (c.Width / 2), c.Top, c.Left + (c.Width / 2), c.Bottom);
                }
            }
        }

        private static void Box(Graphics g, Rectangle r, Color colour)
        {
            using (Pen pen = new Pen(colour, Math.Max(1f, r.Width / 12f)))
            {
                g.DrawRectangle(pen, r);
            }
        }

        private static void Disc(Graphics g, Rectangle r, Color colour)
        {
            using (SolidBrush brush = new SolidBrush(colour))
            {
                g.FillEllipse(brush, r);
            }
        }

        private static void Ring(Graphics g, Rectangle r, Color colour)
        {
            using (Pen pen = new Pen(colour, Math.Max(1f, Math.Min(r.Width, r.Height) / 8f)))
            {
                g.DrawEllipse(pen, Rectangle.Inflate(r, -1, -1));
            }
        }

        private static void Square(Graphics g, Rectangle r, Color colour)
        {
            using (SolidBrush brush = new SolidBrush(colour))
            {
                g.FillRectangle(brush, Rectangle.Inflate(r, -r.Width / 5, -r.Height / 5));
            }
        }

        private static void Triangle(Graphics g, Rectangle r, Color colour, bool bUp)
        {
            Point[] points = bUp
                ? new[] { new Point(r.Left + (r.Width / 2), r.Top), new Point(r.Right, r.Bottom), new Point(r.Left, r.Bottom) }
                : new[] { new Point(r.Left, r.Top), new Point(r.Right, r.Top), new Point(r.Left + (r.Width / 2), r.Bottom) };
            using (SolidBrush brush = new SolidBrush(colour))
            {
                g.FillPolygon(brush, points);
            }
        }

        private static void Play(Graphics g, Rectangle r, Color colour)
        {
            Rectangle c = Rectangle.Inflate(r, -r.Width / 6, -r.Height / 6);
            using (SolidBrush brush = new SolidBrush(colour))
            {
                g.FillPolygon(brush, new[] { new Point(c.Left, c.Top), new Point(c.Right, c.Top + (c.Height / 2)), new Point(c.Left, c.Bottom) });
            }
        }

        private static void Pause(Graphics g, Rectangle r, Color colour)
        {
            Rectangle c = Rectangle.Inflate(r, -r.Width / 5, -r.Height / 6);
            using (SolidBrush brush = new SolidBrush(colour))
            {
                g.FillRectangle(brush, c.Left, c.Top, c.Width / 3, c.Height);
                g.FillRectangle(brush, c.Right - (c.Width / 3), c.Top, c.Width / 3, c.Height);
            }
        }

        private static void AlarmTriangle(Graphics g, Rectangle r, Color colour)
        {
            Triangle(g, r, colour, true);
            using (Pen pen = new Pen(Color.Black, Math.Max(1f, r.Width / 10f)))
            {
                int x = r.Left + (r.Width / 2);
                g.DrawLine(pen, x, r.Top + (r.Height / 3), x, r.Bottom - (r.Height / 3));
                g.DrawLine(pen, x, r.Bottom - (r.Height / 6), x, r.Bottom - (r.Height / 8));
            }
        }

        private static void AlarmOutline(Graphics g, Rectangle r, Color colour)
        {
            using (Pen pen = new Pen(colour, Math.Max(1f, r.Width / 14f)))
            {
                g.DrawPolygon(pen, new[] { new Point(r.Left + (r.Width / 2), r.Top), new Point(r.Right, r.Bottom), new Point(r.Left, r.Bottom) });
            }
        }

        private static void Clock(Graphics g, Rectangle r, Color colour)
        {
            Ring(g, r, colour);
            Point centre = new Point(r.Left + (r.Width / 2), r.Top + (r.Height / 2));
            using (Pen pen = StrokePen(r, colour))
            {
                g.DrawLine(pen, centre, new Point(centre.X, r.Top + (r.Height / 4)));
                g.DrawLine(pen, centre, new Point(r.Right - (r.Width / 4), centre.Y));
            }
        }

        private static void DayNight(Graphics g, Rectangle r, Color colour)
        {
            Ring(g, r, colour);
            using (SolidBrush brush = new SolidBrush(colour))
            {
                g.FillPie(brush, r, 90, 180);
            }
        }

        private static void Padlock(Graphics g, Rectangle r, Color colour, bool bLocked)
        {
            Rectangle body = new Rectangle(r.Left + (r.Width / 6), r.Top + (r.Height / 2), 2 * r.Width / 3, r.Height / 2);
            Rectangle shackle = new Rectangle(r.Left + (r.Width / 3), r.Top, r.Width / 3, 2 * r.Height / 3);
            if (!bLocked)
            {
                shackle.Offset(r.Width / 4, -r.Height / 8);
            }
            using (Pen pen = new Pen(colour, Math.Max(1.5f, r.Width / 10f)))
            using (SolidBrush brush = new SolidBrush(colour))
            {
                g.DrawArc(pen, shackle, 180, 180);
                g.DrawLine(pen, shackle.Left, shackle.Top + (shackle.Height / 2), shackle.Left, body.Top);
                if (bLocked)
                {
                    g.DrawLine(pen, shackle.Right, shackle.Top + (shackle.Height / 2), shackle.Right, body.Top);
                }
                g.FillRectangle(brush, body);
            }
        }

        private static void Printer(Graphics g, Rectangle r, Color colour)
        {
            using (Pen pen = new Pen(colour, Math.Max(1f, r.Width / 16f)))
            using (SolidBrush brush = new SolidBrush(colour))
            {
                g.DrawRectangle(pen, r.Left + (r.Width / 4), r.Top, r.Width / 2, r.Height / 3);
                g.FillRectangle(brush, r.Left, r.Top + (r.Height / 3), r.Width, r.Height / 3);
                g.DrawRectangle(pen, r.Left + (r.Width / 4), r.Top + (2 * r.Height / 3), r.Width / 2, r.Height / 3);
            }
        }

        private static void Magnifier(Graphics g, Rectangle r, Color colour)
        {
            Rectangle lens = new Rectangle(r.Left, r.Top, 2 * r.Width / 3, 2 * r.Height / 3);
            Ring(g, lens, colour);
            using (Pen pen = StrokePen(r, colour))
            {
                g.DrawLine(pen, lens.Right - (lens.Width / 6), lens.Bottom - (lens.Height / 6), r.Right, r.Bottom);
            }
        }

        private static void Circular(Graphics g, Rectangle r, Color colour, bool bClockwise)
        {
            Rectangle c = Rectangle.Inflate(r, -r.Width / 8, -r.Height / 8);
            using (Pen pen = new Pen(colour, Math.Max(1.5f, r.Width / 10f)))
            {
                pen.EndCap = LineCap.ArrowAnchor;
                if (bClockwise)
                {
                    g.DrawArc(pen, c, -60, 300);
                }
                else
                {
                    g.DrawArc(pen, c, 240, -300);
                }
            }
        }

        private static void Buzzer(Graphics g, Rectangle r, Color colour, bool bOn)
        {
            using (SolidBrush brush = new SolidBrush(colour))
            using (Pen pen = new Pen(colour, Math.Max(1f, r.Width / 12f)))
            {
                g.FillPolygon(brush, new[]
                {
                    new Point(r.Left, r.Top + (r.Height / 3)), new Point(r.Left + (r.Width / 4), r.Top + (r.Height / 3)),
                    new Point(r.Left + (r.Width / 2), r.Top), new Point(r.Left + (r.Width / 2), r.Bottom),
                    new Point(r.Left + (r.Width / 4), r.Bottom - (r.Height / 3)), new Point(r.Left, r.Bottom - (r.Height / 3))
                });
                Rectangle right = new Rectangle(r.Left + (r.Width / 2), r.Top + (r.Height / 4), r.Width / 2, r.Height / 2);
                if (bOn)
                {
                    g.DrawArc(pen, right, -60, 120);
                    g.DrawArc(pen, Rectangle.Inflate(right, -right.Width / 4, -right.Height / 4), -60, 120);
                }
                else
                {
                    g.DrawLine(pen, right.Left + (right.Width / 3), right.Top, right.Right, right.Bottom);
                    g.DrawLine(pen, right.Right, right.Top, right.Left + (right.Width / 3), right.Bottom);
                }
            }
        }

        private static void Arrow(Graphics g, Rectangle r, Color colour)
        {
            using (Pen pen = StrokePen(r, colour))
            {
                pen.EndCap = LineCap.ArrowAnchor;
                g.DrawLine(pen, r.Left, r.Top + (r.Height / 2), r.Right, r.Top + (r.Height / 2));
            }
        }

        private static void Power(Graphics g, Rectangle r, Color colour)
        {
            using (Pen pen = StrokePen(r, colour))
            {
                g.DrawArc(pen, Rectangle.Inflate(r, -r.Width / 8, -r.Height / 8), -60, 300);
                g.DrawLine(pen, r.Left + (r.Width / 2), r.Top, r.Left + (r.Width / 2), r.Top + (r.Height / 2));
            }
        }

        #endregion
    }
}
