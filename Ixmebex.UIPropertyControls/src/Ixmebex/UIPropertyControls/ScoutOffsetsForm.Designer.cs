namespace Ixmebex.UIPropertyControls
{
    partial class ScoutOffsetsForm
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScoutOffsetsForm));
            this.m_VesselToAHRSHeading = new Ixmebex.UIControls.NumericBox();
            this.m_VesselToAHRSPitch = new Ixmebex.UIControls.NumericBox();
            this.m_VesselToAHRSRoll = new Ixmebex.UIControls.NumericBox();
            this.m_TcvrFromVesselDown = new Ixmebex.UIControls.NumericBox();
            this.m_TcvrFromVesselStarboard = new Ixmebex.UIControls.NumericBox();
            this.m_TcvrFromVesselForward = new Ixmebex.UIControls.NumericBox();
            this.m_TcvrToVesselHeading = new Ixmebex.UIControls.NumericBox();
            this.m_TcvrToVesselPitch = new Ixmebex.UIControls.NumericBox();
            this.m_TcvrToVesselRoll = new Ixmebex.UIControls.NumericBox();
            this.m_DownUnitLabel = new System.Windows.Forms.Label();
            this.m_StarboardUnitLabel = new System.Windows.Forms.Label();
            this.m_ForwardUnitLabel = new System.Windows.Forms.Label();
            this.m_AHRSToTcvrHeading = new Ixmebex.UIControls.NumericBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_AHRSToTcvrPitch = new Ixmebex.UIControls.NumericBox();
            this.m_AHRSToTcvrRoll = new Ixmebex.UIControls.NumericBox();
            this.m_LabelPitch = new System.Windows.Forms.Label();
            this.m_LabelRoll = new System.Windows.Forms.Label();
            this.m_UnitPitch = new System.Windows.Forms.Label();
            this.m_UnitRoll = new System.Windows.Forms.Label();
            this.m_CyanLabel1 = new System.Windows.Forms.Label();
            this.standardGroupBox1 = new Ixmebex.UIControls.StandardGroupBox();
            this.m_TcvrFromVesselXYZPictureBox = new System.Windows.Forms.PictureBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.standardGroupBox2 = new Ixmebex.UIControls.StandardGroupBox();
            this.m_T3 = new System.Windows.Forms.PictureBox();
            this.m_T2 = new System.Windows.Forms.PictureBox();
            this.m_T1 = new System.Windows.Forms.PictureBox();
            this.m_VesselToAHRSOrientationPictureBox = new System.Windows.Forms.PictureBox();
            this.m_TcvrToVesselOrientationPictureBox = new System.Windows.Forms.PictureBox();
            this.m_AHRSToTcvrOrientationPictureBox = new System.Windows.Forms.PictureBox();
            this.m_YellowLabel2 = new System.Windows.Forms.Label();
            this.m_CyanLabel2 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.m_GreenLabel2 = new System.Windows.Forms.Label();
            this.label26 = new System.Windows.Forms.Label();
            this.label25 = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.m_Graphic = new System.Windows.Forms.PictureBox();
            this.m_OKButton = new Ixmebex.UIControls.StandardButton();
            this.m_CancelButton = new Ixmebex.UIControls.StandardButton();
            this.m_UndoAllChangesButton = new Ixmebex.UIControls.StandardButton();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.standardGroupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_TcvrFromVesselXYZPictureBox)).BeginInit();
            this.standardGroupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_T3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_T2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_T1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_VesselToAHRSOrientationPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_TcvrToVesselOrientationPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_AHRSToTcvrOrientationPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_Graphic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.SuspendLayout();
            // 
            // m_VesselToAHRSHeading
            // 
            this.m_VesselToAHRSHeading.AllowNegative = true;
            this.m_VesselToAHRSHeading.BackColor = System.Drawing.Color.Black;
            this.m_VesselToAHRSHeading.DecimalPlaces = 3u;
            this.m_VesselToAHRSHeading.FireUACChangeEventOnUpdate = false;
            this.m_VesselToAHRSHeading.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_VesselToAHRSHeading.ForeColor = System.Drawing.Color.LightBlue;
            this.m_VesselToAHRSHeading.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_VesselToAHRSHeading.HighlightForeColor = System.Drawing.Color.Black;
            this.m_VesselToAHRSHeading.HighlightOnUserModify = true;
            this.m_VesselToAHRSHeading.Increment = 1D;
            this.m_VesselToAHRSHeading.InvalidValue = "";
            this.m_VesselToAHRSHeading.Location = new System.Drawing.Point(233, 152);
            this.m_VesselToAHRSHeading.Margin = new System.Windows.Forms.Padding(5, 5, 5, 0);
            this.m_VesselToAHRSHeading.MaxValue = 360D;
            this.m_VesselToAHRSHeading.MinValue = -180D;
            this.m_VesselToAHRSHeading.Name = "m_VesselToAHRSHeading";
            this.m_VesselToAHRSHeading.Size = new System.Drawing.Size(120, 26);
            this.m_VesselToAHRSHeading.TabIndex = 2;
            this.m_VesselToAHRSHeading.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_VesselToAHRSHeading.UnitType = Ixmebex.UIControls.UnitType.None;
            this.m_VesselToAHRSHeading.UnitValue = Ixmebex.UIControls.UnitValue.None;
            this.m_VesselToAHRSHeading.UserModified = false;
            this.m_VesselToAHRSHeading.Valid = false;
            this.m_VesselToAHRSHeading.Value = double.NaN;
            this.m_VesselToAHRSHeading.WordWrap = false;
            // 
            // m_VesselToAHRSPitch
            // 
            this.m_VesselToAHRSPitch.AllowNegative = true;
            this.m_VesselToAHRSPitch.BackColor = System.Drawing.Color.Black;
            this.m_VesselToAHRSPitch.DecimalPlaces = 3u;
            this.m_VesselToAHRSPitch.FireUACChangeEventOnUpdate = false;
            this.m_VesselToAHRSPitch.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_VesselToAHRSPitch.ForeColor = System.Drawing.Color.LightBlue;
            this.m_VesselToAHRSPitch.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_VesselToAHRSPitch.HighlightForeColor = System.Drawing.Color.Black;
            this.m_VesselToAHRSPitch.HighlightOnUserModify = true;
            this.m_VesselToAHRSPitch.Increment = 1D;
            this.m_VesselToAHRSPitch.InvalidValue = "";
            this.m_VesselToAHRSPitch.Location = new System.Drawing.Point(233, 81);
            this.m_VesselToAHRSPitch.Margin = new System.Windows.Forms.Padding(5, 0, 5, 5);
            this.m_VesselToAHRSPitch.MaxValue = 180D;
            this.m_VesselToAHRSPitch.MinValue = -180D;
            this.m_VesselToAHRSPitch.Name = "m_VesselToAHRSPitch";
            this.m_VesselToAHRSPitch.Size = new System.Drawing.Size(120, 26);
            this.m_VesselToAHRSPitch.TabIndex = 0;
            this.m_VesselToAHRSPitch.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_VesselToAHRSPitch.UnitType = Ixmebex.UIControls.UnitType.None;
            this.m_VesselToAHRSPitch.UnitValue = Ixmebex.UIControls.UnitValue.None;
            this.m_VesselToAHRSPitch.UserModified = false;
            this.m_VesselToAHRSPitch.Valid = false;
            this.m_VesselToAHRSPitch.Value = double.NaN;
            this.m_VesselToAHRSPitch.WordWrap = false;
            // 
            // m_VesselToAHRSRoll
            // 
            this.m_VesselToAHRSRoll.AllowNegative = true;
            this.m_VesselToAHRSRoll.BackColor = System.Drawing.Color.Black;
            this.m_VesselToAHRSRoll.DecimalPlaces = 3u;
            this.m_VesselToAHRSRoll.FireUACChangeEventOnUpdate = false;
            this.m_VesselToAHRSRoll.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_VesselToAHRSRoll.ForeColor = System.Drawing.Color.LightBlue;
            this.m_VesselToAHRSRoll.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_VesselToAHRSRoll.HighlightForeColor = System.Drawing.Color.Black;
            this.m_VesselToAHRSRoll.HighlightOnUserModify = true;
            this.m_VesselToAHRSRoll.Increment = 1D;
            this.m_VesselToAHRSRoll.InvalidValue = "";
            this.m_VesselToAHRSRoll.Location = new System.Drawing.Point(233, 117);
            this.m_VesselToAHRSRoll.Margin = new System.Windows.Forms.Padding(5, 5, 5, 0);
            this.m_VesselToAHRSRoll.MaxValue = 90D;
            this.m_VesselToAHRSRoll.MinValue = -90D;
            this.m_VesselToAHRSRoll.Name = "m_VesselToAHRSRoll";
            this.m_VesselToAHRSRoll.Size = new System.Drawing.Size(120, 26);
            this.m_VesselToAHRSRoll.TabIndex = 1;
            this.m_VesselToAHRSRoll.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_VesselToAHRSRoll.UnitType = Ixmebex.UIControls.UnitType.None;
            this.m_VesselToAHRSRoll.UnitValue = Ixmebex.UIControls.UnitValue.None;
            this.m_VesselToAHRSRoll.UserModified = false;
            this.m_VesselToAHRSRoll.Valid = false;
            this.m_VesselToAHRSRoll.Value = double.NaN;
            this.m_VesselToAHRSRoll.WordWrap = false;
            // 
            // m_TcvrFromVesselDown
            // 
            this.m_TcvrFromVesselDown.AllowNegative = true;
            this.m_TcvrFromVesselDown.BackColor = System.Drawing.Color.Black;
            this.m_TcvrFromVesselDown.DecimalPlaces = 3u;
            this.m_TcvrFromVesselDown.FireUACChangeEventOnUpdate = false;
            this.m_TcvrFromVesselDown.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_TcvrFromVesselDown.ForeColor = System.Drawing.Color.LightBlue;
            this.m_TcvrFromVesselDown.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_TcvrFromVesselDown.HighlightForeColor = System.Drawing.Color.Black;
            this.m_TcvrFromVesselDown.HighlightOnUserModify = true;
            this.m_TcvrFromVesselDown.Increment = 1D;
            this.m_TcvrFromVesselDown.InvalidValue = "";
            this.m_TcvrFromVesselDown.Location = new System.Drawing.Point(69, 151);
            this.m_TcvrFromVesselDown.Margin = new System.Windows.Forms.Padding(5, 5, 5, 0);
            this.m_TcvrFromVesselDown.MaxValue = 10000D;
            this.m_TcvrFromVesselDown.MinValue = -10000D;
            this.m_TcvrFromVesselDown.Name = "m_TcvrFromVesselDown";
            this.m_TcvrFromVesselDown.Size = new System.Drawing.Size(120, 26);
            this.m_TcvrFromVesselDown.TabIndex = 8;
            this.m_TcvrFromVesselDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_TcvrFromVesselDown.UnitType = Ixmebex.UIControls.UnitType.Distance;
            this.m_TcvrFromVesselDown.UnitValue = Ixmebex.UIControls.UnitValue.Metres;
            this.m_TcvrFromVesselDown.UserModified = false;
            this.m_TcvrFromVesselDown.Valid = false;
            this.m_TcvrFromVesselDown.Value = double.NaN;
            this.m_TcvrFromVesselDown.WordWrap = false;
            // 
            // m_TcvrFromVesselStarboard
            // 
            this.m_TcvrFromVesselStarboard.AllowNegative = true;
            this.m_TcvrFromVesselStarboard.BackColor = System.Drawing.Color.Black;
            this.m_TcvrFromVesselStarboard.DecimalPlaces = 3u;
            this.m_TcvrFromVesselStarboard.FireUACChangeEventOnUpdate = false;
            this.m_TcvrFromVesselStarboard.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_TcvrFromVesselStarboard.ForeColor = System.Drawing.Color.LightBlue;
            this.m_TcvrFromVesselStarboard.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_TcvrFromVesselStarboard.HighlightForeColor = System.Drawing.Color.Black;
            this.m_TcvrFromVesselStarboard.HighlightOnUserModify = true;
            this.m_TcvrFromVesselStarboard.Increment = 1D;
            this.m_TcvrFromVesselStarboard.InvalidValue = "";
            this.m_TcvrFromVesselStarboard.Location = new System.Drawing.Point(69, 80);
            this.m_TcvrFromVesselStarboard.Margin = new System.Windows.Forms.Padding(5, 0, 5, 5);
            this.m_TcvrFromVesselStarboard.MaxValue = 10000D;
            this.m_TcvrFromVesselStarboard.MinValue = -10000D;
            this.m_TcvrFromVesselStarboard.Name = "m_TcvrFromVesselStarboard";
            this.m_TcvrFromVesselStarboard.Size = new System.Drawing.Size(120, 26);
            this.m_TcvrFromVesselStarboard.TabIndex = 6;
            this.m_TcvrFromVesselStarboard.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_TcvrFromVesselStarboard.UnitType = Ixmebex.UIControls.UnitType.Distance;
            this.m_TcvrFromVesselStarboard.UnitValue = Ixmebex.UIControls.UnitValue.Metres;
            this.m_TcvrFromVesselStarboard.UserModified = false;
            this.m_TcvrFromVesselStarboard.Valid = false;
            this.m_TcvrFromVesselStarboard.Value = double.NaN;
            this.m_TcvrFromVesselStarboard.WordWrap = false;
            // 
            // m_TcvrFromVesselForward
            // 
            this.m_TcvrFromVesselForward.AllowNegative = true;
            this.m_TcvrFromVesselForward.BackColor = System.Drawing.Color.Black;
            this.m_TcvrFromVesselForward.DecimalPlaces = 3u;
            this.m_TcvrFromVesselForward.FireUACChangeEventOnUpdate = false;
            this.m_TcvrFromVesselForward.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_TcvrFromVesselForward.ForeColor = System.Drawing.Color.LightBlue;
            this.m_TcvrFromVesselForward.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_TcvrFromVesselForward.HighlightForeColor = System.Drawing.Color.Black;
            this.m_TcvrFromVesselForward.HighlightOnUserModify = true;
            this.m_TcvrFromVesselForward.Increment = 1D;
            this.m_TcvrFromVesselForward.InvalidValue = "";
            this.m_TcvrFromVesselForward.Location = new System.Drawing.Point(69, 116);
            this.m_TcvrFromVesselForward.Margin = new System.Windows.Forms.Padding(5, 5, 5, 0);
            this.m_TcvrFromVesselForward.MaxValue = 10000D;
            this.m_TcvrFromVesselForward.MinValue = -10000D;
            this.m_TcvrFromVesselForward.Name = "m_TcvrFromVesselForward";
            this.m_TcvrFromVesselForward.Size = new System.Drawing.Size(120, 26);
            this.m_TcvrFromVesselForward.TabIndex = 7;
            this.m_TcvrFromVesselForward.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_TcvrFromVesselForward.UnitType = Ixmebex.UIControls.UnitType.Distance;
            this.m_TcvrFromVesselForward.UnitValue = Ixmebex.UIControls.UnitValue.Metres;
            this.m_TcvrFromVesselForward.UserModified = false;
            this.m_TcvrFromVesselForward.Valid = false;
            this.m_TcvrFromVesselForward.Value = double.NaN;
            this.m_TcvrFromVesselForward.WordWrap = false;
            // 
            // m_TcvrToVesselHeading
            // 
            this.m_TcvrToVesselHeading.AllowNegative = true;
            this.m_TcvrToVesselHeading.BackColor = System.Drawing.Color.Black;
            this.m_TcvrToVesselHeading.DecimalPlaces = 3u;
            this.m_TcvrToVesselHeading.FireUACChangeEventOnUpdate = false;
            this.m_TcvrToVesselHeading.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_TcvrToVesselHeading.ForeColor = System.Drawing.Color.LightBlue;
            this.m_TcvrToVesselHeading.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_TcvrToVesselHeading.HighlightForeColor = System.Drawing.Color.Black;
            this.m_TcvrToVesselHeading.HighlightOnUserModify = true;
            this.m_TcvrToVesselHeading.Increment = 1D;
            this.m_TcvrToVesselHeading.InvalidValue = "";
            this.m_TcvrToVesselHeading.Location = new System.Drawing.Point(395, 152);
            this.m_TcvrToVesselHeading.Margin = new System.Windows.Forms.Padding(5, 5, 5, 0);
            this.m_TcvrToVesselHeading.MaxValue = 360D;
            this.m_TcvrToVesselHeading.MinValue = -180D;
            this.m_TcvrToVesselHeading.Name = "m_TcvrToVesselHeading";
            this.m_TcvrToVesselHeading.Size = new System.Drawing.Size(120, 26);
            this.m_TcvrToVesselHeading.TabIndex = 8;
            this.m_TcvrToVesselHeading.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_TcvrToVesselHeading.UnitType = Ixmebex.UIControls.UnitType.None;
            this.m_TcvrToVesselHeading.UnitValue = Ixmebex.UIControls.UnitValue.None;
            this.m_TcvrToVesselHeading.UserModified = false;
            this.m_TcvrToVesselHeading.Valid = false;
            this.m_TcvrToVesselHeading.Value = double.NaN;
            this.m_TcvrToVesselHeading.WordWrap = false;
            // 
            // m_TcvrToVesselPitch
            // 
            this.m_TcvrToVesselPitch.AllowNegative = true;
            this.m_TcvrToVesselPitch.BackColor = System.Drawing.Color.Black;
            this.m_TcvrToVesselPitch.DecimalPlaces = 3u;
            this.m_TcvrToVesselPitch.FireUACChangeEventOnUpdate = false;
            this.m_TcvrToVesselPitch.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_TcvrToVesselPitch.ForeColor = System.Drawing.Color.LightBlue;
            this.m_TcvrToVesselPitch.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_TcvrToVesselPitch.HighlightForeColor = System.Drawing.Color.Black;
            this.m_TcvrToVesselPitch.HighlightOnUserModify = true;
            this.m_TcvrToVesselPitch.Increment = 1D;
            this.m_TcvrToVesselPitch.InvalidValue = "";
            this.m_TcvrToVesselPitch.Location = new System.Drawing.Point(395, 81);
            this.m_TcvrToVesselPitch.Margin = new System.Windows.Forms.Padding(5, 0, 5, 5);
            this.m_TcvrToVesselPitch.MaxValue = 180D;
            this.m_TcvrToVesselPitch.MinValue = -180D;
            this.m_TcvrToVesselPitch.Name = "m_TcvrToVesselPitch";
            this.m_TcvrToVesselPitch.Size = new System.Drawing.Size(120, 26);
            this.m_TcvrToVesselPitch.TabIndex = 6;
            this.m_TcvrToVesselPitch.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_TcvrToVesselPitch.UnitType = Ixmebex.UIControls.UnitType.None;
            this.m_TcvrToVesselPitch.UnitValue = Ixmebex.UIControls.UnitValue.None;
            this.m_TcvrToVesselPitch.UserModified = false;
            this.m_TcvrToVesselPitch.Valid = false;
            this.m_TcvrToVesselPitch.Value = double.NaN;
            this.m_TcvrToVesselPitch.WordWrap = false;
            // 
            // m_TcvrToVesselRoll
            // 
            this.m_TcvrToVesselRoll.AllowNegative = true;
            this.m_TcvrToVesselRoll.BackColor = System.Drawing.Color.Black;
            this.m_TcvrToVesselRoll.DecimalPlaces = 3u;
            this.m_TcvrToVesselRoll.FireUACChangeEventOnUpdate = false;
            this.m_TcvrToVesselRoll.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_TcvrToVesselRoll.ForeColor = System.Drawing.Color.LightBlue;
            this.m_TcvrToVesselRoll.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_TcvrToVesselRoll.HighlightForeColor = System.Drawing.Color.Black;
            this.m_TcvrToVesselRoll.HighlightOnUserModify = true;
            this.m_TcvrToVesselRoll.Increment = 1D;
            this.m_TcvrToVesselRoll.InvalidValue = "";
            this.m_TcvrToVesselRoll.Location = new System.Drawing.Point(395, 117);
            this.m_TcvrToVesselRoll.Margin = new System.Windows.Forms.Padding(5, 5, 5, 0);
            this.m_TcvrToVesselRoll.MaxValue = 90D;
            this.m_TcvrToVesselRoll.MinValue = -90D;
            this.m_TcvrToVesselRoll.Name = "m_TcvrToVesselRoll";
            this.m_TcvrToVesselRoll.Size = new System.Drawing.Size(120, 26);
            this.m_TcvrToVesselRoll.TabIndex = 7;
            this.m_TcvrToVesselRoll.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_TcvrToVesselRoll.UnitType = Ixmebex.UIControls.UnitType.None;
            this.m_TcvrToVesselRoll.UnitValue = Ixmebex.UIControls.UnitValue.None;
            this.m_TcvrToVesselRoll.UserModified = false;
            this.m_TcvrToVesselRoll.Valid = false;
            this.m_TcvrToVesselRoll.Value = double.NaN;
            this.m_TcvrToVesselRoll.WordWrap = false;
            // 
            // m_DownUnitLabel
            // 
            this.m_DownUnitLabel.AutoSize = true;
            this.m_DownUnitLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_DownUnitLabel.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.m_DownUnitLabel.Location = new System.Drawing.Point(194, 157);
            this.m_DownUnitLabel.Margin = new System.Windows.Forms.Padding(3);
            this.m_DownUnitLabel.Name = "m_DownUnitLabel";
            this.m_DownUnitLabel.Size = new System.Drawing.Size(19, 17);
            this.m_DownUnitLabel.TabIndex = 61;
            this.m_DownUnitLabel.Text = "m";
            this.m_DownUnitLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_StarboardUnitLabel
            // 
            this.m_StarboardUnitLabel.AutoSize = true;
            this.m_StarboardUnitLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_StarboardUnitLabel.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.m_StarboardUnitLabel.Location = new System.Drawing.Point(194, 86);
            this.m_StarboardUnitLabel.Margin = new System.Windows.Forms.Padding(3);
            this.m_StarboardUnitLabel.Name = "m_StarboardUnitLabel";
            this.m_StarboardUnitLabel.Size = new System.Drawing.Size(19, 17);
            this.m_StarboardUnitLabel.TabIndex = 58;
            this.m_StarboardUnitLabel.Text = "m";
            this.m_StarboardUnitLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_ForwardUnitLabel
            // 
            this.m_ForwardUnitLabel.AutoSize = true;
            this.m_ForwardUnitLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_ForwardUnitLabel.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.m_ForwardUnitLabel.Location = new System.Drawing.Point(194, 122);
            this.m_ForwardUnitLabel.Margin = new System.Windows.Forms.Padding(3);
            this.m_ForwardUnitLabel.Name = "m_ForwardUnitLabel";
            this.m_ForwardUnitLabel.Size = new System.Drawing.Size(19, 17);
            this.m_ForwardUnitLabel.TabIndex = 57;
            this.m_ForwardUnitLabel.Text = "m";
            this.m_ForwardUnitLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_AHRSToTcvrHeading
            // 
            this.m_AHRSToTcvrHeading.AllowNegative = true;
            this.m_AHRSToTcvrHeading.BackColor = System.Drawing.Color.Black;
            this.m_AHRSToTcvrHeading.DecimalPlaces = 3u;
            this.m_AHRSToTcvrHeading.FireUACChangeEventOnUpdate = false;
            this.m_AHRSToTcvrHeading.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_AHRSToTcvrHeading.ForeColor = System.Drawing.Color.LightBlue;
            this.m_AHRSToTcvrHeading.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_AHRSToTcvrHeading.HighlightForeColor = System.Drawing.Color.Black;
            this.m_AHRSToTcvrHeading.HighlightOnUserModify = true;
            this.m_AHRSToTcvrHeading.Increment = 1D;
            this.m_AHRSToTcvrHeading.InvalidValue = "";
            this.m_AHRSToTcvrHeading.Location = new System.Drawing.Point(73, 152);
            this.m_AHRSToTcvrHeading.Margin = new System.Windows.Forms.Padding(5, 5, 5, 0);
            this.m_AHRSToTcvrHeading.MaxValue = 360D;
            this.m_AHRSToTcvrHeading.MinValue = -180D;
            this.m_AHRSToTcvrHeading.Name = "m_AHRSToTcvrHeading";
            this.m_AHRSToTcvrHeading.Size = new System.Drawing.Size(120, 26);
            this.m_AHRSToTcvrHeading.TabIndex = 5;
            this.m_AHRSToTcvrHeading.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_AHRSToTcvrHeading.UnitType = Ixmebex.UIControls.UnitType.None;
            this.m_AHRSToTcvrHeading.UnitValue = Ixmebex.UIControls.UnitValue.None;
            this.m_AHRSToTcvrHeading.UserModified = false;
            this.m_AHRSToTcvrHeading.Valid = false;
            this.m_AHRSToTcvrHeading.Value = double.NaN;
            this.m_AHRSToTcvrHeading.WordWrap = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.label3.Location = new System.Drawing.Point(517, 152);
            this.label3.Margin = new System.Windows.Forms.Padding(3);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(16, 24);
            this.label3.TabIndex = 52;
            this.label3.Text = "°";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_AHRSToTcvrPitch
            // 
            this.m_AHRSToTcvrPitch.AllowNegative = true;
            this.m_AHRSToTcvrPitch.BackColor = System.Drawing.Color.Black;
            this.m_AHRSToTcvrPitch.DecimalPlaces = 3u;
            this.m_AHRSToTcvrPitch.FireUACChangeEventOnUpdate = false;
            this.m_AHRSToTcvrPitch.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_AHRSToTcvrPitch.ForeColor = System.Drawing.Color.LightBlue;
            this.m_AHRSToTcvrPitch.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_AHRSToTcvrPitch.HighlightForeColor = System.Drawing.Color.Black;
            this.m_AHRSToTcvrPitch.HighlightOnUserModify = true;
            this.m_AHRSToTcvrPitch.Increment = 1D;
            this.m_AHRSToTcvrPitch.InvalidValue = "";
            this.m_AHRSToTcvrPitch.Location = new System.Drawing.Point(73, 81);
            this.m_AHRSToTcvrPitch.Margin = new System.Windows.Forms.Padding(5, 0, 5, 5);
            this.m_AHRSToTcvrPitch.MaxValue = 180D;
            this.m_AHRSToTcvrPitch.MinValue = -180D;
            this.m_AHRSToTcvrPitch.Name = "m_AHRSToTcvrPitch";
            this.m_AHRSToTcvrPitch.Size = new System.Drawing.Size(120, 26);
            this.m_AHRSToTcvrPitch.TabIndex = 3;
            this.m_AHRSToTcvrPitch.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_AHRSToTcvrPitch.UnitType = Ixmebex.UIControls.UnitType.None;
            this.m_AHRSToTcvrPitch.UnitValue = Ixmebex.UIControls.UnitValue.None;
            this.m_AHRSToTcvrPitch.UserModified = false;
            this.m_AHRSToTcvrPitch.Valid = false;
            this.m_AHRSToTcvrPitch.Value = double.NaN;
            this.m_AHRSToTcvrPitch.WordWrap = false;
            // 
            // m_AHRSToTcvrRoll
            // 
            this.m_AHRSToTcvrRoll.AllowNegative = true;
            this.m_AHRSToTcvrRoll.BackColor = System.Drawing.Color.Black;
            this.m_AHRSToTcvrRoll.DecimalPlaces = 3u;
            this.m_AHRSToTcvrRoll.FireUACChangeEventOnUpdate = false;
            this.m_AHRSToTcvrRoll.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_AHRSToTcvrRoll.ForeColor = System.Drawing.Color.LightBlue;
            this.m_AHRSToTcvrRoll.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_AHRSToTcvrRoll.HighlightForeColor = System.Drawing.Color.Black;
            this.m_AHRSToTcvrRoll.HighlightOnUserModify = true;
            this.m_AHRSToTcvrRoll.Increment = 1D;
            this.m_AHRSToTcvrRoll.InvalidValue = "";
            this.m_AHRSToTcvrRoll.Location = new System.Drawing.Point(73, 117);
            this.m_AHRSToTcvrRoll.Margin = new System.Windows.Forms.Padding(5, 5, 5, 0);
            this.m_AHRSToTcvrRoll.MaxValue = 90D;
            this.m_AHRSToTcvrRoll.MinValue = -90D;
            this.m_AHRSToTcvrRoll.Name = "m_AHRSToTcvrRoll";
            this.m_AHRSToTcvrRoll.Size = new System.Drawing.Size(120, 26);
            this.m_AHRSToTcvrRoll.TabIndex = 4;
            this.m_AHRSToTcvrRoll.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_AHRSToTcvrRoll.UnitType = Ixmebex.UIControls.UnitType.None;
            this.m_AHRSToTcvrRoll.UnitValue = Ixmebex.UIControls.UnitValue.None;
            this.m_AHRSToTcvrRoll.UserModified = false;
            this.m_AHRSToTcvrRoll.Valid = false;
            this.m_AHRSToTcvrRoll.Value = double.NaN;
            this.m_AHRSToTcvrRoll.WordWrap = false;
            // 
            // m_LabelPitch
            // 
            this.m_LabelPitch.AutoSize = true;
            this.m_LabelPitch.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_LabelPitch.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.m_LabelPitch.Location = new System.Drawing.Point(35, 87);
            this.m_LabelPitch.Margin = new System.Windows.Forms.Padding(3);
            this.m_LabelPitch.Name = "m_LabelPitch";
            this.m_LabelPitch.Size = new System.Drawing.Size(34, 15);
            this.m_LabelPitch.TabIndex = 47;
            this.m_LabelPitch.Text = "Pitch";
            this.m_LabelPitch.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_LabelRoll
            // 
            this.m_LabelRoll.AutoSize = true;
            this.m_LabelRoll.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_LabelRoll.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.m_LabelRoll.Location = new System.Drawing.Point(40, 123);
            this.m_LabelRoll.Margin = new System.Windows.Forms.Padding(3);
            this.m_LabelRoll.Name = "m_LabelRoll";
            this.m_LabelRoll.Size = new System.Drawing.Size(29, 15);
            this.m_LabelRoll.TabIndex = 46;
            this.m_LabelRoll.Text = "Roll";
            this.m_LabelRoll.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_UnitPitch
            // 
            this.m_UnitPitch.AutoSize = true;
            this.m_UnitPitch.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_UnitPitch.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.m_UnitPitch.Location = new System.Drawing.Point(517, 81);
            this.m_UnitPitch.Margin = new System.Windows.Forms.Padding(3);
            this.m_UnitPitch.Name = "m_UnitPitch";
            this.m_UnitPitch.Size = new System.Drawing.Size(16, 24);
            this.m_UnitPitch.TabIndex = 49;
            this.m_UnitPitch.Text = "°";
            this.m_UnitPitch.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_UnitRoll
            // 
            this.m_UnitRoll.AutoSize = true;
            this.m_UnitRoll.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_UnitRoll.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.m_UnitRoll.Location = new System.Drawing.Point(517, 117);
            this.m_UnitRoll.Margin = new System.Windows.Forms.Padding(3);
            this.m_UnitRoll.Name = "m_UnitRoll";
            this.m_UnitRoll.Size = new System.Drawing.Size(16, 24);
            this.m_UnitRoll.TabIndex = 48;
            this.m_UnitRoll.Text = "°";
            this.m_UnitRoll.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_CyanLabel1
            // 
            this.m_CyanLabel1.AutoSize = true;
            this.m_CyanLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.m_CyanLabel1.ForeColor = System.Drawing.Color.Cyan;
            this.m_CyanLabel1.Location = new System.Drawing.Point(68, 45);
            this.m_CyanLabel1.Margin = new System.Windows.Forms.Padding(3);
            this.m_CyanLabel1.Name = "m_CyanLabel1";
            this.m_CyanLabel1.Size = new System.Drawing.Size(90, 26);
            this.m_CyanLabel1.TabIndex = 75;
            this.m_CyanLabel1.Text = "Ship CRP to Tcvr\r\n(Measured)";
            this.m_CyanLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // standardGroupBox1
            // 
            this.standardGroupBox1.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox1.Controls.Add(this.m_TcvrFromVesselXYZPictureBox);
            this.standardGroupBox1.Controls.Add(this.m_CyanLabel1);
            this.standardGroupBox1.Controls.Add(this.label7);
            this.standardGroupBox1.Controls.Add(this.label6);
            this.standardGroupBox1.Controls.Add(this.m_TcvrFromVesselDown);
            this.standardGroupBox1.Controls.Add(this.label4);
            this.standardGroupBox1.Controls.Add(this.m_TcvrFromVesselStarboard);
            this.standardGroupBox1.Controls.Add(this.m_TcvrFromVesselForward);
            this.standardGroupBox1.Controls.Add(this.m_ForwardUnitLabel);
            this.standardGroupBox1.Controls.Add(this.m_StarboardUnitLabel);
            this.standardGroupBox1.Controls.Add(this.m_DownUnitLabel);
            this.standardGroupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox1.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.standardGroupBox1.Location = new System.Drawing.Point(12, 12);
            this.standardGroupBox1.Name = "standardGroupBox1";
            this.standardGroupBox1.Size = new System.Drawing.Size(548, 193);
            this.standardGroupBox1.TabIndex = 2;
            this.standardGroupBox1.TabStop = false;
            this.standardGroupBox1.Text = "X Y Z Offsets";
            // 
            // m_TcvrFromVesselXYZPictureBox
            // 
            this.m_TcvrFromVesselXYZPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("m_TcvrFromVesselXYZPictureBox.Image")));
            this.m_TcvrFromVesselXYZPictureBox.Location = new System.Drawing.Point(169, 47);
            this.m_TcvrFromVesselXYZPictureBox.Name = "m_TcvrFromVesselXYZPictureBox";
            this.m_TcvrFromVesselXYZPictureBox.Size = new System.Drawing.Size(24, 24);
            this.m_TcvrFromVesselXYZPictureBox.TabIndex = 77;
            this.m_TcvrFromVesselXYZPictureBox.TabStop = false;
            this.m_TcvrFromVesselXYZPictureBox.Visible = false;
            this.m_TcvrFromVesselXYZPictureBox.Click += new System.EventHandler(this.m_TcvrFromVesselXYZPictureBox_Click);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.label7.Location = new System.Drawing.Point(17, 122);
            this.label7.Margin = new System.Windows.Forms.Padding(3);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(52, 15);
            this.label7.TabIndex = 55;
            this.label7.Text = "Forward";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.label6.Location = new System.Drawing.Point(8, 86);
            this.label6.Margin = new System.Windows.Forms.Padding(3);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(61, 15);
            this.label6.TabIndex = 56;
            this.label6.Text = "Starboard";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.label4.Location = new System.Drawing.Point(30, 157);
            this.label4.Margin = new System.Windows.Forms.Padding(3);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(39, 15);
            this.label4.TabIndex = 60;
            this.label4.Text = "Down";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // standardGroupBox2
            // 
            this.standardGroupBox2.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox2.Controls.Add(this.m_T3);
            this.standardGroupBox2.Controls.Add(this.m_T2);
            this.standardGroupBox2.Controls.Add(this.m_T1);
            this.standardGroupBox2.Controls.Add(this.m_VesselToAHRSOrientationPictureBox);
            this.standardGroupBox2.Controls.Add(this.m_TcvrToVesselOrientationPictureBox);
            this.standardGroupBox2.Controls.Add(this.m_AHRSToTcvrOrientationPictureBox);
            this.standardGroupBox2.Controls.Add(this.m_AHRSToTcvrPitch);
            this.standardGroupBox2.Controls.Add(this.m_YellowLabel2);
            this.standardGroupBox2.Controls.Add(this.m_CyanLabel2);
            this.standardGroupBox2.Controls.Add(this.label12);
            this.standardGroupBox2.Controls.Add(this.m_LabelRoll);
            this.standardGroupBox2.Controls.Add(this.m_VesselToAHRSRoll);
            this.standardGroupBox2.Controls.Add(this.m_LabelPitch);
            this.standardGroupBox2.Controls.Add(this.m_VesselToAHRSPitch);
            this.standardGroupBox2.Controls.Add(this.m_GreenLabel2);
            this.standardGroupBox2.Controls.Add(this.m_AHRSToTcvrRoll);
            this.standardGroupBox2.Controls.Add(this.m_VesselToAHRSHeading);
            this.standardGroupBox2.Controls.Add(this.label26);
            this.standardGroupBox2.Controls.Add(this.label25);
            this.standardGroupBox2.Controls.Add(this.m_AHRSToTcvrHeading);
            this.standardGroupBox2.Controls.Add(this.label24);
            this.standardGroupBox2.Controls.Add(this.m_TcvrToVesselRoll);
            this.standardGroupBox2.Controls.Add(this.m_TcvrToVesselPitch);
            this.standardGroupBox2.Controls.Add(this.m_TcvrToVesselHeading);
            this.standardGroupBox2.Controls.Add(this.m_UnitRoll);
            this.standardGroupBox2.Controls.Add(this.m_UnitPitch);
            this.standardGroupBox2.Controls.Add(this.label3);
            this.standardGroupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox2.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.standardGroupBox2.Location = new System.Drawing.Point(12, 212);
            this.standardGroupBox2.Name = "standardGroupBox2";
            this.standardGroupBox2.Size = new System.Drawing.Size(548, 195);
            this.standardGroupBox2.TabIndex = 3;
            this.standardGroupBox2.TabStop = false;
            this.standardGroupBox2.Text = "Orientation Offsets";
            // 
            // m_T3
            // 
            this.m_T3.Image = ((System.Drawing.Image)(resources.GetObject("m_T3.Image")));
            this.m_T3.Location = new System.Drawing.Point(209, 159);
            this.m_T3.Name = "m_T3";
            this.m_T3.Size = new System.Drawing.Size(14, 14);
            this.m_T3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.m_T3.TabIndex = 78;
            this.m_T3.TabStop = false;
            // 
            // m_T2
            // 
            this.m_T2.Image = ((System.Drawing.Image)(resources.GetObject("m_T2.Image")));
            this.m_T2.Location = new System.Drawing.Point(209, 124);
            this.m_T2.Name = "m_T2";
            this.m_T2.Size = new System.Drawing.Size(14, 14);
            this.m_T2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.m_T2.TabIndex = 78;
            this.m_T2.TabStop = false;
            // 
            // m_T1
            // 
            this.m_T1.Image = ((System.Drawing.Image)(resources.GetObject("m_T1.Image")));
            this.m_T1.Location = new System.Drawing.Point(209, 88);
            this.m_T1.Name = "m_T1";
            this.m_T1.Size = new System.Drawing.Size(14, 14);
            this.m_T1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.m_T1.TabIndex = 78;
            this.m_T1.TabStop = false;
            // 
            // m_VesselToAHRSOrientationPictureBox
            // 
            this.m_VesselToAHRSOrientationPictureBox.Location = new System.Drawing.Point(340, 46);
            this.m_VesselToAHRSOrientationPictureBox.Name = "m_VesselToAHRSOrientationPictureBox";
            this.m_VesselToAHRSOrientationPictureBox.Size = new System.Drawing.Size(24, 24);
            this.m_VesselToAHRSOrientationPictureBox.TabIndex = 77;
            this.m_VesselToAHRSOrientationPictureBox.TabStop = false;
            this.m_VesselToAHRSOrientationPictureBox.Click += new System.EventHandler(this.m_VesselToAHRSOrientationPictureBox_Click);
            // 
            // m_TcvrToVesselOrientationPictureBox
            // 
            this.m_TcvrToVesselOrientationPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("m_TcvrToVesselOrientationPictureBox.Image")));
            this.m_TcvrToVesselOrientationPictureBox.Location = new System.Drawing.Point(491, 46);
            this.m_TcvrToVesselOrientationPictureBox.Name = "m_TcvrToVesselOrientationPictureBox";
            this.m_TcvrToVesselOrientationPictureBox.Size = new System.Drawing.Size(24, 24);
            this.m_TcvrToVesselOrientationPictureBox.TabIndex = 77;
            this.m_TcvrToVesselOrientationPictureBox.TabStop = false;
            this.m_TcvrToVesselOrientationPictureBox.Click += new System.EventHandler(this.m_TcvrToVesselOrientationPictureBox_Click);
            // 
            // m_AHRSToTcvrOrientationPictureBox
            // 
            this.m_AHRSToTcvrOrientationPictureBox.Location = new System.Drawing.Point(179, 46);
            this.m_AHRSToTcvrOrientationPictureBox.Name = "m_AHRSToTcvrOrientationPictureBox";
            this.m_AHRSToTcvrOrientationPictureBox.Size = new System.Drawing.Size(24, 24);
            this.m_AHRSToTcvrOrientationPictureBox.TabIndex = 77;
            this.m_AHRSToTcvrOrientationPictureBox.TabStop = false;
            this.m_AHRSToTcvrOrientationPictureBox.Click += new System.EventHandler(this.m_AHRSToTcvrOrientationPictureBox_Click);
            // 
            // m_YellowLabel2
            // 
            this.m_YellowLabel2.AutoSize = true;
            this.m_YellowLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.m_YellowLabel2.ForeColor = System.Drawing.Color.Yellow;
            this.m_YellowLabel2.Location = new System.Drawing.Point(73, 46);
            this.m_YellowLabel2.Margin = new System.Windows.Forms.Padding(3);
            this.m_YellowLabel2.Name = "m_YellowLabel2";
            this.m_YellowLabel2.Size = new System.Drawing.Size(105, 26);
            this.m_YellowLabel2.TabIndex = 76;
            this.m_YellowLabel2.Text = "Scout AHRS to Tcvr\r\n(Calculated)";
            this.m_YellowLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_CyanLabel2
            // 
            this.m_CyanLabel2.AutoSize = true;
            this.m_CyanLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.m_CyanLabel2.ForeColor = System.Drawing.Color.Cyan;
            this.m_CyanLabel2.Location = new System.Drawing.Point(392, 46);
            this.m_CyanLabel2.Margin = new System.Windows.Forms.Padding(3);
            this.m_CyanLabel2.Name = "m_CyanLabel2";
            this.m_CyanLabel2.Size = new System.Drawing.Size(65, 26);
            this.m_CyanLabel2.TabIndex = 75;
            this.m_CyanLabel2.Text = "Tcvr to Ship\r\n(CASIUS)";
            this.m_CyanLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label12.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.label12.Location = new System.Drawing.Point(15, 158);
            this.label12.Margin = new System.Windows.Forms.Padding(3);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(54, 15);
            this.label12.TabIndex = 46;
            this.label12.Text = "Heading";
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_GreenLabel2
            // 
            this.m_GreenLabel2.AutoSize = true;
            this.m_GreenLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.m_GreenLabel2.ForeColor = System.Drawing.Color.Lime;
            this.m_GreenLabel2.Location = new System.Drawing.Point(233, 46);
            this.m_GreenLabel2.Margin = new System.Windows.Forms.Padding(3);
            this.m_GreenLabel2.Name = "m_GreenLabel2";
            this.m_GreenLabel2.Size = new System.Drawing.Size(104, 26);
            this.m_GreenLabel2.TabIndex = 74;
            this.m_GreenLabel2.Text = "Ship to Scout AHRS\r\n(Attitude Calibration)";
            this.m_GreenLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label26.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.label26.Location = new System.Drawing.Point(363, 150);
            this.label26.Margin = new System.Windows.Forms.Padding(3);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(25, 26);
            this.label26.TabIndex = 60;
            this.label26.Text = "=";
            this.label26.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label25.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.label25.Location = new System.Drawing.Point(363, 115);
            this.label25.Margin = new System.Windows.Forms.Padding(3);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(25, 26);
            this.label25.TabIndex = 60;
            this.label25.Text = "=";
            this.label25.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label24.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.label24.Location = new System.Drawing.Point(363, 81);
            this.label24.Margin = new System.Windows.Forms.Padding(3);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(25, 26);
            this.label24.TabIndex = 60;
            this.label24.Text = "=";
            this.label24.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_Graphic
            // 
            this.m_Graphic.Location = new System.Drawing.Point(580, 14);
            this.m_Graphic.Name = "m_Graphic";
            this.m_Graphic.Size = new System.Drawing.Size(287, 283);
            this.m_Graphic.TabIndex = 78;
            this.m_Graphic.TabStop = false;
            // 
            // m_OKButton
            // 
            this.m_OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_OKButton.BackColor = System.Drawing.Color.Transparent;
            this.m_OKButton.BorderWidth = 2;
            this.m_OKButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_OKButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            this.m_OKButton.Checked = false;
            this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_OKButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_OKButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_OKButton.HideImageWhenDisabled = true;
            this.m_OKButton.HorizontalImageOverlapWithText = 0;
            this.m_OKButton.Image = null;
            this.m_OKButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_OKButton.InsideBorderMargin = 2;
            this.m_OKButton.Label = "OK";
            this.m_OKButton.Location = new System.Drawing.Point(712, 351);
            this.m_OKButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.PressShift = 2;
            this.m_OKButton.Size = new System.Drawing.Size(80, 60);
            this.m_OKButton.TabIndex = 1;
            this.m_OKButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_OKButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_OKButton.Toggle = false;
            this.m_OKButton.UseButtonPressedBorderColour = true;
            this.m_OKButton.VerticalTextShift = 0;
            this.m_OKButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_OKButton_Click);
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CancelButton.BackColor = System.Drawing.Color.Transparent;
            this.m_CancelButton.BorderWidth = 2;
            this.m_CancelButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_CancelButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            this.m_CancelButton.Checked = false;
            this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_CancelButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_CancelButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_CancelButton.HideImageWhenDisabled = false;
            this.m_CancelButton.HorizontalImageOverlapWithText = 0;
            this.m_CancelButton.Image = null;
            this.m_CancelButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CancelButton.InsideBorderMargin = 2;
            this.m_CancelButton.Label = "Cancel";
            this.m_CancelButton.Location = new System.Drawing.Point(798, 351);
            this.m_CancelButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.PressShift = 2;
            this.m_CancelButton.Size = new System.Drawing.Size(80, 60);
            this.m_CancelButton.TabIndex = 0;
            this.m_CancelButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CancelButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_CancelButton.Toggle = false;
            this.m_CancelButton.UseButtonPressedBorderColour = true;
            this.m_CancelButton.VerticalTextShift = 0;
            this.m_CancelButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_CancelButton_Click);
            // 
            // m_UndoAllChangesButton
            // 
            this.m_UndoAllChangesButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_UndoAllChangesButton.BackColor = System.Drawing.Color.Transparent;
            this.m_UndoAllChangesButton.BorderWidth = 2;
            this.m_UndoAllChangesButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_UndoAllChangesButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            this.m_UndoAllChangesButton.Checked = false;
            this.m_UndoAllChangesButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_UndoAllChangesButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_UndoAllChangesButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_UndoAllChangesButton.HideImageWhenDisabled = true;
            this.m_UndoAllChangesButton.HorizontalImageOverlapWithText = 1;
            this.m_UndoAllChangesButton.Image = ((System.Drawing.Image)(resources.GetObject("m_UndoAllChangesButton.Image")));
            this.m_UndoAllChangesButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_UndoAllChangesButton.InsideBorderMargin = 2;
            this.m_UndoAllChangesButton.Label = "Undo All";
            this.m_UndoAllChangesButton.Location = new System.Drawing.Point(575, 351);
            this.m_UndoAllChangesButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_UndoAllChangesButton.Name = "m_UndoAllChangesButton";
            this.m_UndoAllChangesButton.PressShift = 2;
            this.m_UndoAllChangesButton.Size = new System.Drawing.Size(99, 60);
            this.m_UndoAllChangesButton.TabIndex = 2;
            this.m_UndoAllChangesButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_UndoAllChangesButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_UndoAllChangesButton.Toggle = false;
            this.m_UndoAllChangesButton.UseButtonPressedBorderColour = true;
            this.m_UndoAllChangesButton.VerticalTextShift = 0;
            this.m_UndoAllChangesButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_UndoAllChangesButton_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.label1.Location = new System.Drawing.Point(578, 315);
            this.label1.Margin = new System.Windows.Forms.Padding(3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(70, 15);
            this.label1.TabIndex = 46;
            this.label1.Text = "Click on the";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.label2.Location = new System.Drawing.Point(674, 315);
            this.label2.Margin = new System.Windows.Forms.Padding(3);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(130, 15);
            this.label2.TabIndex = 46;
            this.label2.Text = "to lock or unlock fields.";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(652, 309);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(16, 21);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox2.TabIndex = 77;
            this.pictureBox2.TabStop = false;
            // 
            // ScoutOffsetsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(888, 421);
            this.Controls.Add(this.m_UndoAllChangesButton);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_CancelButton);
            this.Controls.Add(this.m_Graphic);
            this.Controls.Add(this.standardGroupBox2);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.standardGroupBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ScoutOffsetsForm";
            this.Text = "Scout AHRS Offsets";
            this.standardGroupBox1.ResumeLayout(false);
            this.standardGroupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_TcvrFromVesselXYZPictureBox)).EndInit();
            this.standardGroupBox2.ResumeLayout(false);
            this.standardGroupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_T3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_T2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_T1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_VesselToAHRSOrientationPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_TcvrToVesselOrientationPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_AHRSToTcvrOrientationPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_Graphic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Ixmebex.UIControls.NumericBox m_VesselToAHRSHeading;
        private Ixmebex.UIControls.NumericBox m_VesselToAHRSPitch;
        private Ixmebex.UIControls.NumericBox m_VesselToAHRSRoll;
        private Ixmebex.UIControls.NumericBox m_TcvrFromVesselDown;
        private Ixmebex.UIControls.NumericBox m_TcvrFromVesselStarboard;
        private Ixmebex.UIControls.NumericBox m_TcvrFromVesselForward;
        private Ixmebex.UIControls.NumericBox m_TcvrToVesselHeading;
        private Ixmebex.UIControls.NumericBox m_TcvrToVesselPitch;
        private Ixmebex.UIControls.NumericBox m_TcvrToVesselRoll;
        private System.Windows.Forms.Label m_DownUnitLabel;
        private System.Windows.Forms.Label m_StarboardUnitLabel;
        private System.Windows.Forms.Label m_ForwardUnitLabel;
        private Ixmebex.UIControls.NumericBox m_AHRSToTcvrHeading;
        private System.Windows.Forms.Label label3;
        private Ixmebex.UIControls.NumericBox m_AHRSToTcvrPitch;
        private Ixmebex.UIControls.NumericBox m_AHRSToTcvrRoll;
        private System.Windows.Forms.Label m_LabelPitch;
        private System.Windows.Forms.Label m_LabelRoll;
        private System.Windows.Forms.Label m_UnitPitch;
        private System.Windows.Forms.Label m_UnitRoll;
        private System.Windows.Forms.Label m_CyanLabel1;
        private Ixmebex.UIControls.StandardGroupBox standardGroupBox1;
        private Ixmebex.UIControls.StandardGroupBox standardGroupBox2;
        private System.Windows.Forms.Label m_YellowLabel2;
        private System.Windows.Forms.Label m_CyanLabel2;
        private System.Windows.Forms.Label m_GreenLabel2;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.PictureBox m_Graphic;
        private System.Windows.Forms.PictureBox m_AHRSToTcvrOrientationPictureBox;
        private Ixmebex.UIControls.StandardButton m_OKButton;
        private Ixmebex.UIControls.StandardButton m_CancelButton;
        private System.Windows.Forms.PictureBox m_TcvrFromVesselXYZPictureBox;
        private System.Windows.Forms.PictureBox m_VesselToAHRSOrientationPictureBox;
        private System.Windows.Forms.PictureBox m_TcvrToVesselOrientationPictureBox;
        private Ixmebex.UIControls.StandardButton m_UndoAllChangesButton;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.PictureBox m_T1;
        private System.Windows.Forms.PictureBox m_T3;
        private System.Windows.Forms.PictureBox m_T2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label4;
    }
}
