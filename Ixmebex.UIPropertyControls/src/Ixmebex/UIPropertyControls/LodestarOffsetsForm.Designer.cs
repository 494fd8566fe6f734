namespace Ixmebex.UIPropertyControls
{
    partial class LodestarOffsetsForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LodestarOffsetsForm));
            this.m_LodestarFromVesselDown = new Ixmebex.UIControls.NumericBox();
            this.m_LodestarFromVesselStarboard = new Ixmebex.UIControls.NumericBox();
            this.m_LodestarFromVesselForward = new Ixmebex.UIControls.NumericBox();
            this.m_VesselToLodestarHeading = new Ixmebex.UIControls.NumericBox();
            this.m_VesselToLodestarPitch = new Ixmebex.UIControls.NumericBox();
            this.m_VesselToLodestarRoll = new Ixmebex.UIControls.NumericBox();
            this.m_TcvrFromVesselDown = new Ixmebex.UIControls.NumericBox();
            this.m_TcvrFromVesselStarboard = new Ixmebex.UIControls.NumericBox();
            this.m_TcvrFromVesselForward = new Ixmebex.UIControls.NumericBox();
            this.m_TcvrToVesselHeading = new Ixmebex.UIControls.NumericBox();
            this.m_TcvrToVesselPitch = new Ixmebex.UIControls.NumericBox();
            this.m_TcvrToVesselRoll = new Ixmebex.UIControls.NumericBox();
            this.m_TcvrFromLodestarDown = new Ixmebex.UIControls.NumericBox();
            this.label4 = new System.Windows.Forms.Label();
            this.m_DownUnitLabel = new System.Windows.Forms.Label();
            this.m_TcvrFromLodestarStarboard = new Ixmebex.UIControls.NumericBox();
            this.m_TcvrFromLodestarForward = new Ixmebex.UIControls.NumericBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.m_StarboardUnitLabel = new System.Windows.Forms.Label();
            this.m_ForwardUnitLabel = new System.Windows.Forms.Label();
            this.m_LodestarToTcvrHeading = new Ixmebex.UIControls.NumericBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_LodestarToTcvrPitch = new Ixmebex.UIControls.NumericBox();
            this.m_LodestarToTcvrRoll = new Ixmebex.UIControls.NumericBox();
            this.m_LabelPitch = new System.Windows.Forms.Label();
            this.m_LabelRoll = new System.Windows.Forms.Label();
            this.m_UnitPitch = new System.Windows.Forms.Label();
            this.m_UnitRoll = new System.Windows.Forms.Label();
            this.m_GreenLabel1 = new System.Windows.Forms.Label();
            this.m_CyanLabel1 = new System.Windows.Forms.Label();
            this.m_YellowLabel1 = new System.Windows.Forms.Label();
            this.standardGroupBox1 = new Ixmebex.UIControls.StandardGroupBox();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.m_LodestarFromVesselXYZPictureBox = new System.Windows.Forms.PictureBox();
            this.m_TcvrFromLodestarXYZPictureBox = new System.Windows.Forms.PictureBox();
            this.m_TcvrFromVesselXYZPictureBox = new System.Windows.Forms.PictureBox();
            this.label20 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.standardGroupBox2 = new Ixmebex.UIControls.StandardGroupBox();
            this.m_T3 = new System.Windows.Forms.PictureBox();
            this.m_T2 = new System.Windows.Forms.PictureBox();
            this.m_T1 = new System.Windows.Forms.PictureBox();
            this.m_VesselToLodestarOrientationPictureBox = new System.Windows.Forms.PictureBox();
            this.m_TcvrToVesselOrientationPictureBox = new System.Windows.Forms.PictureBox();
            this.m_LodestarToTcvrOrientationPictureBox = new System.Windows.Forms.PictureBox();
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
            this.m_radioButtonMountingGyroUSBL = new Ixmebex.UIControls.StandardRadioButton();
            this.m_radioButtonMountingSeparates = new Ixmebex.UIControls.StandardRadioButton();
            this.standardGroupBox3 = new Ixmebex.UIControls.StandardGroupBox();
            this.standardGroupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_LodestarFromVesselXYZPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_TcvrFromLodestarXYZPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_TcvrFromVesselXYZPictureBox)).BeginInit();
            this.standardGroupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_T3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_T2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_T1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_VesselToLodestarOrientationPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_TcvrToVesselOrientationPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_LodestarToTcvrOrientationPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_Graphic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.standardGroupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_LodestarFromVesselDown
            // 
            this.m_LodestarFromVesselDown.AllowNegative = true;
            this.m_LodestarFromVesselDown.BackColor = System.Drawing.Color.Black;
            this.m_LodestarFromVesselDown.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_LodestarFromVesselDown.DecimalPlaces = ((uint)(3u));
            this.m_LodestarFromVesselDown.FireUACChangeEventOnUpdate = false;
            this.m_LodestarFromVesselDown.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_LodestarFromVesselDown.ForeColor = System.Drawing.Color.LightBlue;
            this.m_LodestarFromVesselDown.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_LodestarFromVesselDown.HighlightForeColor = System.Drawing.Color.Black;
            this.m_LodestarFromVesselDown.HighlightOnUserModify = true;
            this.m_LodestarFromVesselDown.Increment = 1;
            this.m_LodestarFromVesselDown.InvalidValue = "";
            this.m_LodestarFromVesselDown.Location = new System.Drawing.Point(233, 151);
            this.m_LodestarFromVesselDown.Margin = new System.Windows.Forms.Padding(5, 5, 5, 0);
            this.m_LodestarFromVesselDown.MaxValue = 10000D;
            this.m_LodestarFromVesselDown.MinValue = -10000D;
            this.m_LodestarFromVesselDown.Name = "m_LodestarFromVesselDown";
            this.m_LodestarFromVesselDown.Size = new System.Drawing.Size(120, 26);
            this.m_LodestarFromVesselDown.TabIndex = 2;
            this.m_LodestarFromVesselDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_LodestarFromVesselDown.UnitType = Ixmebex.UIControls.UnitType.Length;
            this.m_LodestarFromVesselDown.UnitValue = Ixmebex.UIControls.UnitValue.Centimetres;
            this.m_LodestarFromVesselDown.UserModified = false;
            this.m_LodestarFromVesselDown.Valid = false;
            this.m_LodestarFromVesselDown.Value = double.NaN;
            this.m_LodestarFromVesselDown.WordWrap = false;
            // 
            // m_LodestarFromVesselStarboard
            // 
            this.m_LodestarFromVesselStarboard.AllowNegative = true;
            this.m_LodestarFromVesselStarboard.BackColor = System.Drawing.Color.Black;
            this.m_LodestarFromVesselStarboard.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_LodestarFromVesselStarboard.DecimalPlaces = ((uint)(3u));
            this.m_LodestarFromVesselStarboard.FireUACChangeEventOnUpdate = false;
            this.m_LodestarFromVesselStarboard.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_LodestarFromVesselStarboard.ForeColor = System.Drawing.Color.LightBlue;
            this.m_LodestarFromVesselStarboard.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_LodestarFromVesselStarboard.HighlightForeColor = System.Drawing.Color.Black;
            this.m_LodestarFromVesselStarboard.HighlightOnUserModify = true;
            this.m_LodestarFromVesselStarboard.Increment = 1;
            this.m_LodestarFromVesselStarboard.InvalidValue = "";
            this.m_LodestarFromVesselStarboard.Location = new System.Drawing.Point(233, 80);
            this.m_LodestarFromVesselStarboard.Margin = new System.Windows.Forms.Padding(5, 0, 5, 5);
            this.m_LodestarFromVesselStarboard.MaxValue = 10000D;
            this.m_LodestarFromVesselStarboard.MinValue = -10000D;
            this.m_LodestarFromVesselStarboard.Name = "m_LodestarFromVesselStarboard";
            this.m_LodestarFromVesselStarboard.Size = new System.Drawing.Size(120, 26);
            this.m_LodestarFromVesselStarboard.TabIndex = 0;
            this.m_LodestarFromVesselStarboard.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_LodestarFromVesselStarboard.UnitType = Ixmebex.UIControls.UnitType.Length;
            this.m_LodestarFromVesselStarboard.UnitValue = Ixmebex.UIControls.UnitValue.Centimetres;
            this.m_LodestarFromVesselStarboard.UserModified = false;
            this.m_LodestarFromVesselStarboard.Valid = false;
            this.m_LodestarFromVesselStarboard.Value = double.NaN;
            this.m_LodestarFromVesselStarboard.WordWrap = false;
            // 
            // m_LodestarFromVesselForward
            // 
            this.m_LodestarFromVesselForward.AllowNegative = true;
            this.m_LodestarFromVesselForward.BackColor = System.Drawing.Color.Black;
            this.m_LodestarFromVesselForward.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_LodestarFromVesselForward.DecimalPlaces = ((uint)(3u));
            this.m_LodestarFromVesselForward.FireUACChangeEventOnUpdate = false;
            this.m_LodestarFromVesselForward.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_LodestarFromVesselForward.ForeColor = System.Drawing.Color.LightBlue;
            this.m_LodestarFromVesselForward.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_LodestarFromVesselForward.HighlightForeColor = System.Drawing.Color.Black;
            this.m_LodestarFromVesselForward.HighlightOnUserModify = true;
            this.m_LodestarFromVesselForward.Increment = 1;
            this.m_LodestarFromVesselForward.InvalidValue = "";
            this.m_LodestarFromVesselForward.Location = new System.Drawing.Point(233, 116);
            this.m_LodestarFromVesselForward.Margin = new System.Windows.Forms.Padding(5, 5, 5, 0);
            this.m_LodestarFromVesselForward.MaxValue = 10000D;
            this.m_LodestarFromVesselForward.MinValue = -10000D;
            this.m_LodestarFromVesselForward.Name = "m_LodestarFromVesselForward";
            this.m_LodestarFromVesselForward.Size = new System.Drawing.Size(120, 26);
            this.m_LodestarFromVesselForward.TabIndex = 1;
            this.m_LodestarFromVesselForward.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_LodestarFromVesselForward.UnitType = Ixmebex.UIControls.UnitType.Length;
            this.m_LodestarFromVesselForward.UnitValue = Ixmebex.UIControls.UnitValue.Centimetres;
            this.m_LodestarFromVesselForward.UserModified = false;
            this.m_LodestarFromVesselForward.Valid = false;
            this.m_LodestarFromVesselForward.Value = double.NaN;
            this.m_LodestarFromVesselForward.WordWrap = false;
            // 
            // m_VesselToLodestarHeading
            // 
            this.m_VesselToLodestarHeading.AllowNegative = true;
            this.m_VesselToLodestarHeading.BackColor = System.Drawing.Color.Black;
            this.m_VesselToLodestarHeading.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_VesselToLodestarHeading.DecimalPlaces = ((uint)(3u));
            this.m_VesselToLodestarHeading.FireUACChangeEventOnUpdate = false;
            this.m_VesselToLodestarHeading.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_VesselToLodestarHeading.ForeColor = System.Drawing.Color.LightBlue;
            this.m_VesselToLodestarHeading.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_VesselToLodestarHeading.HighlightForeColor = System.Drawing.Color.Black;
            this.m_VesselToLodestarHeading.HighlightOnUserModify = true;
            this.m_VesselToLodestarHeading.Increment = 1;
            this.m_VesselToLodestarHeading.InvalidValue = "";
            this.m_VesselToLodestarHeading.Location = new System.Drawing.Point(233, 152);
            this.m_VesselToLodestarHeading.Margin = new System.Windows.Forms.Padding(5, 5, 5, 0);
            this.m_VesselToLodestarHeading.MaxValue = 360D;
            this.m_VesselToLodestarHeading.MinValue = -180D;
            this.m_VesselToLodestarHeading.Name = "m_VesselToLodestarHeading";
            this.m_VesselToLodestarHeading.Size = new System.Drawing.Size(120, 26);
            this.m_VesselToLodestarHeading.TabIndex = 2;
            this.m_VesselToLodestarHeading.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_VesselToLodestarHeading.UnitType = Ixmebex.UIControls.UnitType.Angle;
            this.m_VesselToLodestarHeading.UnitValue = Ixmebex.UIControls.UnitValue.Default;
            this.m_VesselToLodestarHeading.UserModified = false;
            this.m_VesselToLodestarHeading.Valid = false;
            this.m_VesselToLodestarHeading.Value = double.NaN;
            this.m_VesselToLodestarHeading.WordWrap = false;
            // 
            // m_VesselToLodestarPitch
            // 
            this.m_VesselToLodestarPitch.AllowNegative = true;
            this.m_VesselToLodestarPitch.BackColor = System.Drawing.Color.Black;
            this.m_VesselToLodestarPitch.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_VesselToLodestarPitch.DecimalPlaces = ((uint)(3u));
            this.m_VesselToLodestarPitch.FireUACChangeEventOnUpdate = false;
            this.m_VesselToLodestarPitch.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_VesselToLodestarPitch.ForeColor = System.Drawing.Color.LightBlue;
            this.m_VesselToLodestarPitch.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_VesselToLodestarPitch.HighlightForeColor = System.Drawing.Color.Black;
            this.m_VesselToLodestarPitch.HighlightOnUserModify = true;
            this.m_VesselToLodestarPitch.Increment = 1;
            this.m_VesselToLodestarPitch.InvalidValue = "";
            this.m_VesselToLodestarPitch.Location = new System.Drawing.Point(233, 81);
            this.m_VesselToLodestarPitch.Margin = new System.Windows.Forms.Padding(5, 0, 5, 5);
            this.m_VesselToLodestarPitch.MaxValue = 180D;
            this.m_VesselToLodestarPitch.MinValue = -180D;
            this.m_VesselToLodestarPitch.Name = "m_VesselToLodestarPitch";
            this.m_VesselToLodestarPitch.Size = new System.Drawing.Size(120, 26);
            this.m_VesselToLodestarPitch.TabIndex = 0;
            this.m_VesselToLodestarPitch.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_VesselToLodestarPitch.UnitType = Ixmebex.UIControls.UnitType.Angle;
            this.m_VesselToLodestarPitch.UnitValue = Ixmebex.UIControls.UnitValue.Default;
            this.m_VesselToLodestarPitch.UserModified = false;
            this.m_VesselToLodestarPitch.Valid = false;
            this.m_VesselToLodestarPitch.Value = double.NaN;
            this.m_VesselToLodestarPitch.WordWrap = false;
            // 
            // m_VesselToLodestarRoll
            // 
            this.m_VesselToLodestarRoll.AllowNegative = true;
            this.m_VesselToLodestarRoll.BackColor = System.Drawing.Color.Black;
            this.m_VesselToLodestarRoll.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_VesselToLodestarRoll.DecimalPlaces = ((uint)(3u));
            this.m_VesselToLodestarRoll.FireUACChangeEventOnUpdate = false;
            this.m_VesselToLodestarRoll.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_VesselToLodestarRoll.ForeColor = System.Drawing.Color.LightBlue;
            this.m_VesselToLodestarRoll.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_VesselToLodestarRoll.HighlightForeColor = System.Drawing.Color.Black;
            this.m_VesselToLodestarRoll.HighlightOnUserModify = true;
            this.m_VesselToLodestarRoll.Increment = 1;
            this.m_VesselToLodestarRoll.InvalidValue = "";
            this.m_VesselToLodestarRoll.Location = new System.Drawing.Point(233, 117);
            this.m_VesselToLodestarRoll.Margin = new System.Windows.Forms.Padding(5, 5, 5, 0);
            this.m_VesselToLodestarRoll.MaxValue = 90D;
            this.m_VesselToLodestarRoll.MinValue = -90D;
            this.m_VesselToLodestarRoll.Name = "m_VesselToLodestarRoll";
            this.m_VesselToLodestarRoll.Size = new System.Drawing.Size(120, 26);
            this.m_VesselToLodestarRoll.TabIndex = 1;
            this.m_VesselToLodestarRoll.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_VesselToLodestarRoll.UnitType = Ixmebex.UIControls.UnitType.Angle;
            this.m_VesselToLodestarRoll.UnitValue = Ixmebex.UIControls.UnitValue.Default;
            this.m_VesselToLodestarRoll.UserModified = false;
            this.m_VesselToLodestarRoll.Valid = false;
            this.m_VesselToLodestarRoll.Value = double.NaN;
            this.m_VesselToLodestarRoll.WordWrap = false;
            // 
            // m_TcvrFromVesselDown
            // 
            this.m_TcvrFromVesselDown.AllowNegative = true;
            this.m_TcvrFromVesselDown.BackColor = System.Drawing.Color.Black;
            this.m_TcvrFromVesselDown.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_TcvrFromVesselDown.DecimalPlaces = ((uint)(3u));
            this.m_TcvrFromVesselDown.FireUACChangeEventOnUpdate = false;
            this.m_TcvrFromVesselDown.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_TcvrFromVesselDown.ForeColor = System.Drawing.Color.LightBlue;
            this.m_TcvrFromVesselDown.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_TcvrFromVesselDown.HighlightForeColor = System.Drawing.Color.Black;
            this.m_TcvrFromVesselDown.HighlightOnUserModify = true;
            this.m_TcvrFromVesselDown.Increment = 1;
            this.m_TcvrFromVesselDown.InvalidValue = "";
            this.m_TcvrFromVesselDown.Location = new System.Drawing.Point(395, 151);
            this.m_TcvrFromVesselDown.Margin = new System.Windows.Forms.Padding(5, 5, 5, 0);
            this.m_TcvrFromVesselDown.MaxValue = 10000D;
            this.m_TcvrFromVesselDown.MinValue = -10000D;
            this.m_TcvrFromVesselDown.Name = "m_TcvrFromVesselDown";
            this.m_TcvrFromVesselDown.Size = new System.Drawing.Size(120, 26);
            this.m_TcvrFromVesselDown.TabIndex = 8;
            this.m_TcvrFromVesselDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_TcvrFromVesselDown.UnitType = Ixmebex.UIControls.UnitType.Length;
            this.m_TcvrFromVesselDown.UnitValue = Ixmebex.UIControls.UnitValue.Centimetres;
            this.m_TcvrFromVesselDown.UserModified = false;
            this.m_TcvrFromVesselDown.Valid = false;
            this.m_TcvrFromVesselDown.Value = double.NaN;
            this.m_TcvrFromVesselDown.WordWrap = false;
            // 
            // m_TcvrFromVesselStarboard
            // 
            this.m_TcvrFromVesselStarboard.AllowNegative = true;
            this.m_TcvrFromVesselStarboard.BackColor = System.Drawing.Color.Black;
            this.m_TcvrFromVesselStarboard.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_TcvrFromVesselStarboard.DecimalPlaces = ((uint)(3u));
            this.m_TcvrFromVesselStarboard.FireUACChangeEventOnUpdate = false;
            this.m_TcvrFromVesselStarboard.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_TcvrFromVesselStarboard.ForeColor = System.Drawing.Color.LightBlue;
            this.m_TcvrFromVesselStarboard.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_TcvrFromVesselStarboard.HighlightForeColor = System.Drawing.Color.Black;
            this.m_TcvrFromVesselStarboard.HighlightOnUserModify = true;
            this.m_TcvrFromVesselStarboard.Increment = 1;
            this.m_TcvrFromVesselStarboard.InvalidValue = "";
            this.m_TcvrFromVesselStarboard.Location = new System.Drawing.Point(395, 80);
            this.m_TcvrFromVesselStarboard.Margin = new System.Windows.Forms.Padding(5, 0, 5, 5);
            this.m_TcvrFromVesselStarboard.MaxValue = 10000D;
            this.m_TcvrFromVesselStarboard.MinValue = -10000D;
            this.m_TcvrFromVesselStarboard.Name = "m_TcvrFromVesselStarboard";
            this.m_TcvrFromVesselStarboard.Size = new System.Drawing.Size(120, 26);
            this.m_TcvrFromVesselStarboard.TabIndex = 6;
            this.m_TcvrFromVesselStarboard.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_TcvrFromVesselStarboard.UnitType = Ixmebex.UIControls.UnitType.Length;
            this.m_TcvrFromVesselStarboard.UnitValue = Ixmebex.UIControls.UnitValue.Centimetres;
            this.m_TcvrFromVesselStarboard.UserModified = false;
            this.m_TcvrFromVesselStarboard.Valid = false;
            this.m_TcvrFromVesselStarboard.Value = double.NaN;
            this.m_TcvrFromVesselStarboard.WordWrap = false;
            // 
            // m_TcvrFromVesselForward
            // 
            this.m_TcvrFromVesselForward.AllowNegative = true;
            this.m_TcvrFromVesselForward.BackColor = System.Drawing.Color.Black;
            this.m_TcvrFromVesselForward.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_TcvrFromVesselForward.DecimalPlaces = ((uint)(3u));
            this.m_TcvrFromVesselForward.FireUACChangeEventOnUpdate = false;
            this.m_TcvrFromVesselForward.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_TcvrFromVesselForward.ForeColor = System.Drawing.Color.LightBlue;
            this.m_TcvrFromVesselForward.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_TcvrFromVesselForward.HighlightForeColor = System.Drawing.Color.Black;
            this.m_TcvrFromVesselForward.HighlightOnUserModify = true;
            this.m_TcvrFromVesselForward.Increment = 1;
            this.m_TcvrFromVesselForward.InvalidValue = "";
            this.m_TcvrFromVesselForward.Location = new System.Drawing.Point(395, 116);
            this.m_TcvrFromVesselForward.Margin = new System.Windows.Forms.Padding(5, 5, 5, 0);
            this.m_TcvrFromVesselForward.MaxValue = 10000D;
            this.m_TcvrFromVesselForward.MinValue = -10000D;
            this.m_TcvrFromVesselForward.Name = "m_TcvrFromVesselForward";
            this.m_TcvrFromVesselForward.Size = new System.Drawing.Size(120, 26);
            this.m_TcvrFromVesselForward.TabIndex = 7;
            this.m_TcvrFromVesselForward.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_TcvrFromVesselForward.UnitType = Ixmebex.UIControls.UnitType.Length;
            this.m_TcvrFromVesselForward.UnitValue = Ixmebex.UIControls.UnitValue.Centimetres;
            this.m_TcvrFromVesselForward.UserModified = false;
            this.m_TcvrFromVesselForward.Valid = false;
            this.m_TcvrFromVesselForward.Value = double.NaN;
            this.m_TcvrFromVesselForward.WordWrap = false;
            // 
            // m_TcvrToVesselHeading
            // 
            this.m_TcvrToVesselHeading.AllowNegative = true;
            this.m_TcvrToVesselHeading.BackColor = System.Drawing.Color.Black;
            this.m_TcvrToVesselHeading.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_TcvrToVesselHeading.DecimalPlaces = ((uint)(3u));
            this.m_TcvrToVesselHeading.FireUACChangeEventOnUpdate = false;
            this.m_TcvrToVesselHeading.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_TcvrToVesselHeading.ForeColor = System.Drawing.Color.LightBlue;
            this.m_TcvrToVesselHeading.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_TcvrToVesselHeading.HighlightForeColor = System.Drawing.Color.Black;
            this.m_TcvrToVesselHeading.HighlightOnUserModify = true;
            this.m_TcvrToVesselHeading.Increment = 1;
            this.m_TcvrToVesselHeading.InvalidValue = "";
            this.m_TcvrToVesselHeading.Location = new System.Drawing.Point(395, 152);
            this.m_TcvrToVesselHeading.Margin = new System.Windows.Forms.Padding(5, 5, 5, 0);
            this.m_TcvrToVesselHeading.MaxValue = 360D;
            this.m_TcvrToVesselHeading.MinValue = -180D;
            this.m_TcvrToVesselHeading.Name = "m_TcvrToVesselHeading";
            this.m_TcvrToVesselHeading.Size = new System.Drawing.Size(120, 26);
            this.m_TcvrToVesselHeading.TabIndex = 8;
            this.m_TcvrToVesselHeading.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_TcvrToVesselHeading.UnitType = Ixmebex.UIControls.UnitType.Angle;
            this.m_TcvrToVesselHeading.UnitValue = Ixmebex.UIControls.UnitValue.Default;
            this.m_TcvrToVesselHeading.UserModified = false;
            this.m_TcvrToVesselHeading.Valid = false;
            this.m_TcvrToVesselHeading.Value = double.NaN;
            this.m_TcvrToVesselHeading.WordWrap = false;
            // 
            // m_TcvrToVesselPitch
            // 
            this.m_TcvrToVesselPitch.AllowNegative = true;
            this.m_TcvrToVesselPitch.BackColor = System.Drawing.Color.Black;
            this.m_TcvrToVesselPitch.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_TcvrToVesselPitch.DecimalPlaces = ((uint)(3u));
            this.m_TcvrToVesselPitch.FireUACChangeEventOnUpdate = false;
            this.m_TcvrToVesselPitch.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_TcvrToVesselPitch.ForeColor = System.Drawing.Color.LightBlue;
            this.m_TcvrToVesselPitch.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_TcvrToVesselPitch.HighlightForeColor = System.Drawing.Color.Black;
            this.m_TcvrToVesselPitch.HighlightOnUserModify = true;
            this.m_TcvrToVesselPitch.Increment = 1;
            this.m_TcvrToVesselPitch.InvalidValue = "";
            this.m_TcvrToVesselPitch.Location = new System.Drawing.Point(395, 81);
            this.m_TcvrToVesselPitch.Margin = new System.Windows.Forms.Padding(5, 0, 5, 5);
            this.m_TcvrToVesselPitch.MaxValue = 180D;
            this.m_TcvrToVesselPitch.MinValue = -180D;
            this.m_TcvrToVesselPitch.Name = "m_TcvrToVesselPitch";
            this.m_TcvrToVesselPitch.Size = new System.Drawing.Size(120, 26);
            this.m_TcvrToVesselPitch.TabIndex = 6;
            this.m_TcvrToVesselPitch.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_TcvrToVesselPitch.UnitType = Ixmebex.UIControls.UnitType.Angle;
            this.m_TcvrToVesselPitch.UnitValue = Ixmebex.UIControls.UnitValue.Default;
            this.m_TcvrToVesselPitch.UserModified = false;
            this.m_TcvrToVesselPitch.Valid = false;
            this.m_TcvrToVesselPitch.Value = double.NaN;
            this.m_TcvrToVesselPitch.WordWrap = false;
            // 
            // m_TcvrToVesselRoll
            // 
            this.m_TcvrToVesselRoll.AllowNegative = true;
            this.m_TcvrToVesselRoll.BackColor = System.Drawing.Color.Black;
            this.m_TcvrToVesselRoll.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_TcvrToVesselRoll.DecimalPlaces = ((uint)(3u));
            this.m_TcvrToVesselRoll.FireUACChangeEventOnUpdate = false;
            this.m_TcvrToVesselRoll.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_TcvrToVesselRoll.ForeColor = System.Drawing.Color.LightBlue;
            this.m_TcvrToVesselRoll.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_TcvrToVesselRoll.HighlightForeColor = System.Drawing.Color.Black;
            this.m_TcvrToVesselRoll.HighlightOnUserModify = true;
            this.m_TcvrToVesselRoll.Increment = 1;
            this.m_TcvrToVesselRoll.InvalidValue = "";
            this.m_TcvrToVesselRoll.Location = new System.Drawing.Point(395, 117);
            this.m_TcvrToVesselRoll.Margin = new System.Windows.Forms.Padding(5, 5, 5, 0);
            this.m_TcvrToVesselRoll.MaxValue = 90D;
            this.m_TcvrToVesselRoll.MinValue = -90D;
            this.m_TcvrToVesselRoll.Name = "m_TcvrToVesselRoll";
            this.m_TcvrToVesselRoll.Size = new System.Drawing.Size(120, 26);
            this.m_TcvrToVesselRoll.TabIndex = 7;
            this.m_TcvrToVesselRoll.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_TcvrToVesselRoll.UnitType = Ixmebex.UIControls.UnitType.Angle;
            this.m_TcvrToVesselRoll.UnitValue = Ixmebex.UIControls.UnitValue.Default;
            this.m_TcvrToVesselRoll.UserModified = false;
            this.m_TcvrToVesselRoll.Valid = false;
            this.m_TcvrToVesselRoll.Value = double.NaN;
            this.m_TcvrToVesselRoll.WordWrap = false;
            // 
            // m_TcvrFromLodestarDown
            // 
            this.m_TcvrFromLodestarDown.AllowNegative = true;
            this.m_TcvrFromLodestarDown.BackColor = System.Drawing.Color.Black;
            this.m_TcvrFromLodestarDown.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_TcvrFromLodestarDown.DecimalPlaces = ((uint)(3u));
            this.m_TcvrFromLodestarDown.FireUACChangeEventOnUpdate = false;
            this.m_TcvrFromLodestarDown.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_TcvrFromLodestarDown.ForeColor = System.Drawing.Color.LightBlue;
            this.m_TcvrFromLodestarDown.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_TcvrFromLodestarDown.HighlightForeColor = System.Drawing.Color.Black;
            this.m_TcvrFromLodestarDown.HighlightOnUserModify = true;
            this.m_TcvrFromLodestarDown.Increment = 1;
            this.m_TcvrFromLodestarDown.InvalidValue = "";
            this.m_TcvrFromLodestarDown.Location = new System.Drawing.Point(73, 151);
            this.m_TcvrFromLodestarDown.Margin = new System.Windows.Forms.Padding(5, 5, 5, 0);
            this.m_TcvrFromLodestarDown.MaxValue = 10000D;
            this.m_TcvrFromLodestarDown.MinValue = -10000D;
            this.m_TcvrFromLodestarDown.Name = "m_TcvrFromLodestarDown";
            this.m_TcvrFromLodestarDown.Size = new System.Drawing.Size(120, 26);
            this.m_TcvrFromLodestarDown.TabIndex = 5;
            this.m_TcvrFromLodestarDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_TcvrFromLodestarDown.UnitType = Ixmebex.UIControls.UnitType.Length;
            this.m_TcvrFromLodestarDown.UnitValue = Ixmebex.UIControls.UnitValue.Centimetres;
            this.m_TcvrFromLodestarDown.UserModified = false;
            this.m_TcvrFromLodestarDown.Valid = false;
            this.m_TcvrFromLodestarDown.Value = double.NaN;
            this.m_TcvrFromLodestarDown.WordWrap = false;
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
            // m_DownUnitLabel
            // 
            this.m_DownUnitLabel.AutoSize = true;
            this.m_DownUnitLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_DownUnitLabel.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.m_DownUnitLabel.Location = new System.Drawing.Point(518, 157);
            this.m_DownUnitLabel.Margin = new System.Windows.Forms.Padding(3);
            this.m_DownUnitLabel.Name = "m_DownUnitLabel";
            this.m_DownUnitLabel.Size = new System.Drawing.Size(19, 17);
            this.m_DownUnitLabel.TabIndex = 61;
            this.m_DownUnitLabel.Text = "m";
            this.m_DownUnitLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_TcvrFromLodestarStarboard
            // 
            this.m_TcvrFromLodestarStarboard.AllowNegative = true;
            this.m_TcvrFromLodestarStarboard.BackColor = System.Drawing.Color.Black;
            this.m_TcvrFromLodestarStarboard.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_TcvrFromLodestarStarboard.DecimalPlaces = ((uint)(3u));
            this.m_TcvrFromLodestarStarboard.FireUACChangeEventOnUpdate = false;
            this.m_TcvrFromLodestarStarboard.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_TcvrFromLodestarStarboard.ForeColor = System.Drawing.Color.LightBlue;
            this.m_TcvrFromLodestarStarboard.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_TcvrFromLodestarStarboard.HighlightForeColor = System.Drawing.Color.Black;
            this.m_TcvrFromLodestarStarboard.HighlightOnUserModify = true;
            this.m_TcvrFromLodestarStarboard.Increment = 1;
            this.m_TcvrFromLodestarStarboard.InvalidValue = "";
            this.m_TcvrFromLodestarStarboard.Location = new System.Drawing.Point(73, 80);
            this.m_TcvrFromLodestarStarboard.Margin = new System.Windows.Forms.Padding(5, 0, 5, 5);
            this.m_TcvrFromLodestarStarboard.MaxValue = 10000D;
            this.m_TcvrFromLodestarStarboard.MinValue = -10000D;
            this.m_TcvrFromLodestarStarboard.Name = "m_TcvrFromLodestarStarboard";
            this.m_TcvrFromLodestarStarboard.Size = new System.Drawing.Size(120, 26);
            this.m_TcvrFromLodestarStarboard.TabIndex = 3;
            this.m_TcvrFromLodestarStarboard.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_TcvrFromLodestarStarboard.UnitType = Ixmebex.UIControls.UnitType.Length;
            this.m_TcvrFromLodestarStarboard.UnitValue = Ixmebex.UIControls.UnitValue.Centimetres;
            this.m_TcvrFromLodestarStarboard.UserModified = false;
            this.m_TcvrFromLodestarStarboard.Valid = false;
            this.m_TcvrFromLodestarStarboard.Value = double.NaN;
            this.m_TcvrFromLodestarStarboard.WordWrap = false;
            // 
            // m_TcvrFromLodestarForward
            // 
            this.m_TcvrFromLodestarForward.AllowNegative = true;
            this.m_TcvrFromLodestarForward.BackColor = System.Drawing.Color.Black;
            this.m_TcvrFromLodestarForward.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_TcvrFromLodestarForward.DecimalPlaces = ((uint)(3u));
            this.m_TcvrFromLodestarForward.FireUACChangeEventOnUpdate = false;
            this.m_TcvrFromLodestarForward.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_TcvrFromLodestarForward.ForeColor = System.Drawing.Color.LightBlue;
            this.m_TcvrFromLodestarForward.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_TcvrFromLodestarForward.HighlightForeColor = System.Drawing.Color.Black;
            this.m_TcvrFromLodestarForward.HighlightOnUserModify = true;
            this.m_TcvrFromLodestarForward.Increment = 1;
            this.m_TcvrFromLodestarForward.InvalidValue = "";
            this.m_TcvrFromLodestarForward.Location = new System.Drawing.Point(73, 116);
            this.m_TcvrFromLodestarForward.Margin = new System.Windows.Forms.Padding(5, 5, 5, 0);
            this.m_TcvrFromLodestarForward.MaxValue = 10000D;
            this.m_TcvrFromLodestarForward.MinValue = -10000D;
            this.m_TcvrFromLodestarForward.Name = "m_TcvrFromLodestarForward";
            this.m_TcvrFromLodestarForward.Size = new System.Drawing.Size(120, 26);
            this.m_TcvrFromLodestarForward.TabIndex = 4;
            this.m_TcvrFromLodestarForward.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_TcvrFromLodestarForward.UnitType = Ixmebex.UIControls.UnitType.Length;
            this.m_TcvrFromLodestarForward.UnitValue = Ixmebex.UIControls.UnitValue.Centimetres;
            this.m_TcvrFromLodestarForward.UserModified = false;
            this.m_TcvrFromLodestarForward.Valid = false;
            this.m_TcvrFromLodestarForward.Value = double.NaN;
            this.m_TcvrFromLodestarForward.WordWrap = false;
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
            // m_StarboardUnitLabel
            // 
            this.m_StarboardUnitLabel.AutoSize = true;
            this.m_StarboardUnitLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_StarboardUnitLabel.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.m_StarboardUnitLabel.Location = new System.Drawing.Point(518, 86);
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
            this.m_ForwardUnitLabel.Location = new System.Drawing.Point(518, 122);
            this.m_ForwardUnitLabel.Margin = new System.Windows.Forms.Padding(3);
            this.m_ForwardUnitLabel.Name = "m_ForwardUnitLabel";
            this.m_ForwardUnitLabel.Size = new System.Drawing.Size(19, 17);
            this.m_ForwardUnitLabel.TabIndex = 57;
            this.m_ForwardUnitLabel.Text = "m";
            this.m_ForwardUnitLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_LodestarToTcvrHeading
            // 
            this.m_LodestarToTcvrHeading.AllowNegative = true;
            this.m_LodestarToTcvrHeading.BackColor = System.Drawing.Color.Black;
            this.m_LodestarToTcvrHeading.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_LodestarToTcvrHeading.DecimalPlaces = ((uint)(3u));
            this.m_LodestarToTcvrHeading.FireUACChangeEventOnUpdate = false;
            this.m_LodestarToTcvrHeading.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_LodestarToTcvrHeading.ForeColor = System.Drawing.Color.LightBlue;
            this.m_LodestarToTcvrHeading.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_LodestarToTcvrHeading.HighlightForeColor = System.Drawing.Color.Black;
            this.m_LodestarToTcvrHeading.HighlightOnUserModify = true;
            this.m_LodestarToTcvrHeading.Increment = 1;
            this.m_LodestarToTcvrHeading.InvalidValue = "";
            this.m_LodestarToTcvrHeading.Location = new System.Drawing.Point(73, 152);
            this.m_LodestarToTcvrHeading.Margin = new System.Windows.Forms.Padding(5, 5, 5, 0);
            this.m_LodestarToTcvrHeading.MaxValue = 360D;
            this.m_LodestarToTcvrHeading.MinValue = -180D;
            this.m_LodestarToTcvrHeading.Name = "m_LodestarToTcvrHeading";
            this.m_LodestarToTcvrHeading.Size = new System.Drawing.Size(120, 26);
            this.m_LodestarToTcvrHeading.TabIndex = 5;
            this.m_LodestarToTcvrHeading.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_LodestarToTcvrHeading.UnitType = Ixmebex.UIControls.UnitType.Angle;
            this.m_LodestarToTcvrHeading.UnitValue = Ixmebex.UIControls.UnitValue.Default;
            this.m_LodestarToTcvrHeading.UserModified = false;
            this.m_LodestarToTcvrHeading.Valid = false;
            this.m_LodestarToTcvrHeading.Value = double.NaN;
            this.m_LodestarToTcvrHeading.WordWrap = false;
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
            // m_LodestarToTcvrPitch
            // 
            this.m_LodestarToTcvrPitch.AllowNegative = true;
            this.m_LodestarToTcvrPitch.BackColor = System.Drawing.Color.Black;
            this.m_LodestarToTcvrPitch.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_LodestarToTcvrPitch.DecimalPlaces = ((uint)(3u));
            this.m_LodestarToTcvrPitch.FireUACChangeEventOnUpdate = false;
            this.m_LodestarToTcvrPitch.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_LodestarToTcvrPitch.ForeColor = System.Drawing.Color.LightBlue;
            this.m_LodestarToTcvrPitch.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_LodestarToTcvrPitch.HighlightForeColor = System.Drawing.Color.Black;
            this.m_LodestarToTcvrPitch.HighlightOnUserModify = true;
            this.m_LodestarToTcvrPitch.Increment = 1;
            this.m_LodestarToTcvrPitch.InvalidValue = "";
            this.m_LodestarToTcvrPitch.Location = new System.Drawing.Point(73, 81);
            this.m_LodestarToTcvrPitch.Margin = new System.Windows.Forms.Padding(5, 0, 5, 5);
            this.m_LodestarToTcvrPitch.MaxValue = 180D;
            this.m_LodestarToTcvrPitch.MinValue = -180D;
            this.m_LodestarToTcvrPitch.Name = "m_LodestarToTcvrPitch";
            this.m_LodestarToTcvrPitch.Size = new System.Drawing.Size(120, 26);
            this.m_LodestarToTcvrPitch.TabIndex = 3;
            this.m_LodestarToTcvrPitch.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_LodestarToTcvrPitch.UnitType = Ixmebex.UIControls.UnitType.Angle;
            this.m_LodestarToTcvrPitch.UnitValue = Ixmebex.UIControls.UnitValue.Default;
            this.m_LodestarToTcvrPitch.UserModified = false;
            this.m_LodestarToTcvrPitch.Valid = false;
            this.m_LodestarToTcvrPitch.Value = double.NaN;
            this.m_LodestarToTcvrPitch.WordWrap = false;
            // 
            // m_LodestarToTcvrRoll
            // 
            this.m_LodestarToTcvrRoll.AllowNegative = true;
            this.m_LodestarToTcvrRoll.BackColor = System.Drawing.Color.Black;
            this.m_LodestarToTcvrRoll.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_LodestarToTcvrRoll.DecimalPlaces = ((uint)(3u));
            this.m_LodestarToTcvrRoll.FireUACChangeEventOnUpdate = false;
            this.m_LodestarToTcvrRoll.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_LodestarToTcvrRoll.ForeColor = System.Drawing.Color.LightBlue;
            this.m_LodestarToTcvrRoll.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_LodestarToTcvrRoll.HighlightForeColor = System.Drawing.Color.Black;
            this.m_LodestarToTcvrRoll.HighlightOnUserModify = true;
            this.m_LodestarToTcvrRoll.Increment = 1;
            this.m_LodestarToTcvrRoll.InvalidValue = "";
            this.m_LodestarToTcvrRoll.Location = new System.Drawing.Point(73, 117);
            this.m_LodestarToTcvrRoll.Margin = new System.Windows.Forms.Padding(5, 5, 5, 0);
            this.m_LodestarToTcvrRoll.MaxValue = 90D;
            this.m_LodestarToTcvrRoll.MinValue = -90D;
            this.m_LodestarToTcvrRoll.Name = "m_LodestarToTcvrRoll";
            this.m_LodestarToTcvrRoll.Size = new System.Drawing.Size(120, 26);
            this.m_LodestarToTcvrRoll.TabIndex = 4;
            this.m_LodestarToTcvrRoll.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_LodestarToTcvrRoll.UnitType = Ixmebex.UIControls.UnitType.Angle;
            this.m_LodestarToTcvrRoll.UnitValue = Ixmebex.UIControls.UnitValue.Default;
            this.m_LodestarToTcvrRoll.UserModified = false;
            this.m_LodestarToTcvrRoll.Valid = false;
            this.m_LodestarToTcvrRoll.Value = double.NaN;
            this.m_LodestarToTcvrRoll.WordWrap = false;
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
            this.m_UnitPitch.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F,
                                System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,
                                ((byte)(0)));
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
            this.m_UnitRoll.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F,
                                System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,
                                ((byte)(0)));
            this.m_UnitRoll.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.m_UnitRoll.Location = new System.Drawing.Point(517, 117);
            this.m_UnitRoll.Margin = new System.Windows.Forms.Padding(3);
            this.m_UnitRoll.Name = "m_UnitRoll";
            this.m_UnitRoll.Size = new System.Drawing.Size(16, 24);
            this.m_UnitRoll.TabIndex = 48;
            this.m_UnitRoll.Text = "°";
            this.m_UnitRoll.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_GreenLabel1
            // 
            this.m_GreenLabel1.AutoSize = true;
            this.m_GreenLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.m_GreenLabel1.ForeColor = System.Drawing.Color.Lime;
            this.m_GreenLabel1.Location = new System.Drawing.Point(221, 46);
            this.m_GreenLabel1.Margin = new System.Windows.Forms.Padding(3);
            this.m_GreenLabel1.Name = "m_GreenLabel1";
            this.m_GreenLabel1.Size = new System.Drawing.Size(109, 26);
            this.m_GreenLabel1.TabIndex = 74;
            this.m_GreenLabel1.Text = "Ship CRP to Lodestar\r\n(in Ship Frame)";
            this.m_GreenLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_CyanLabel1
            // 
            this.m_CyanLabel1.AutoSize = true;
            this.m_CyanLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.m_CyanLabel1.ForeColor = System.Drawing.Color.Cyan;
            this.m_CyanLabel1.Location = new System.Drawing.Point(394, 46);
            this.m_CyanLabel1.Margin = new System.Windows.Forms.Padding(3);
            this.m_CyanLabel1.Name = "m_CyanLabel1";
            this.m_CyanLabel1.Size = new System.Drawing.Size(90, 26);
            this.m_CyanLabel1.TabIndex = 75;
            this.m_CyanLabel1.Text = "Ship CRP to Tcvr\r\n(in Ship Frame)";
            this.m_CyanLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_YellowLabel1
            // 
            this.m_YellowLabel1.AutoSize = true;
            this.m_YellowLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.m_YellowLabel1.ForeColor = System.Drawing.Color.Yellow;
            this.m_YellowLabel1.Location = new System.Drawing.Point(70, 46);
            this.m_YellowLabel1.Margin = new System.Windows.Forms.Padding(3);
            this.m_YellowLabel1.Name = "m_YellowLabel1";
            this.m_YellowLabel1.Size = new System.Drawing.Size(97, 26);
            this.m_YellowLabel1.TabIndex = 76;
            this.m_YellowLabel1.Text = "Lodestar to Tcvr\r\n(in Lodestar Frame)";
            this.m_YellowLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // standardGroupBox1
            // 
            this.standardGroupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.standardGroupBox1.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox1.Controls.Add(this.pictureBox4);
            this.standardGroupBox1.Controls.Add(this.pictureBox3);
            this.standardGroupBox1.Controls.Add(this.pictureBox1);
            this.standardGroupBox1.Controls.Add(this.m_LodestarFromVesselXYZPictureBox);
            this.standardGroupBox1.Controls.Add(this.m_TcvrFromLodestarXYZPictureBox);
            this.standardGroupBox1.Controls.Add(this.m_TcvrFromVesselXYZPictureBox);
            this.standardGroupBox1.Controls.Add(this.m_LodestarFromVesselStarboard);
            this.standardGroupBox1.Controls.Add(this.m_CyanLabel1);
            this.standardGroupBox1.Controls.Add(this.label7);
            this.standardGroupBox1.Controls.Add(this.m_YellowLabel1);
            this.standardGroupBox1.Controls.Add(this.m_GreenLabel1);
            this.standardGroupBox1.Controls.Add(this.label6);
            this.standardGroupBox1.Controls.Add(this.m_LodestarFromVesselDown);
            this.standardGroupBox1.Controls.Add(this.m_LodestarFromVesselForward);
            this.standardGroupBox1.Controls.Add(this.m_TcvrFromVesselDown);
            this.standardGroupBox1.Controls.Add(this.m_TcvrFromLodestarStarboard);
            this.standardGroupBox1.Controls.Add(this.m_TcvrFromLodestarForward);
            this.standardGroupBox1.Controls.Add(this.m_TcvrFromLodestarDown);
            this.standardGroupBox1.Controls.Add(this.label20);
            this.standardGroupBox1.Controls.Add(this.label19);
            this.standardGroupBox1.Controls.Add(this.label18);
            this.standardGroupBox1.Controls.Add(this.label4);
            this.standardGroupBox1.Controls.Add(this.m_TcvrFromVesselStarboard);
            this.standardGroupBox1.Controls.Add(this.m_TcvrFromVesselForward);
            this.standardGroupBox1.Controls.Add(this.m_ForwardUnitLabel);
            this.standardGroupBox1.Controls.Add(this.m_StarboardUnitLabel);
            this.standardGroupBox1.Controls.Add(this.m_DownUnitLabel);
            this.standardGroupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox1.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.standardGroupBox1.Location = new System.Drawing.Point(12, 78);
            this.standardGroupBox1.Name = "standardGroupBox1";
            this.standardGroupBox1.Size = new System.Drawing.Size(548, 193);
            this.standardGroupBox1.TabIndex = 2;
            this.standardGroupBox1.TabStop = false;
            this.standardGroupBox1.Text = "X Y Z Offsets";
            // 
            // pictureBox4
            // 
            this.pictureBox4.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox4.Image")));
            this.pictureBox4.Location = new System.Drawing.Point(209, 155);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new System.Drawing.Size(14, 14);
            this.pictureBox4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox4.TabIndex = 81;
            this.pictureBox4.TabStop = false;
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
            this.pictureBox3.Location = new System.Drawing.Point(209, 120);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(14, 14);
            this.pictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox3.TabIndex = 80;
            this.pictureBox3.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(209, 85);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(14, 14);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 79;
            this.pictureBox1.TabStop = false;
            // 
            // m_LodestarFromVesselXYZPictureBox
            // 
            this.m_LodestarFromVesselXYZPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("m_LodestarFromVesselXYZPictureBox.Image")));
            this.m_LodestarFromVesselXYZPictureBox.Location = new System.Drawing.Point(340, 48);
            this.m_LodestarFromVesselXYZPictureBox.Name = "m_LodestarFromVesselXYZPictureBox";
            this.m_LodestarFromVesselXYZPictureBox.Size = new System.Drawing.Size(24, 24);
            this.m_LodestarFromVesselXYZPictureBox.TabIndex = 77;
            this.m_LodestarFromVesselXYZPictureBox.TabStop = false;
            this.m_LodestarFromVesselXYZPictureBox.Visible = false;
            this.m_LodestarFromVesselXYZPictureBox.Click += new System.EventHandler(this.m_LodestarFromVesselXYZPictureBox_Click);
            // 
            // m_TcvrFromLodestarXYZPictureBox
            // 
            this.m_TcvrFromLodestarXYZPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("m_TcvrFromLodestarXYZPictureBox.Image")));
            this.m_TcvrFromLodestarXYZPictureBox.Location = new System.Drawing.Point(164, 45);
            this.m_TcvrFromLodestarXYZPictureBox.Name = "m_TcvrFromLodestarXYZPictureBox";
            this.m_TcvrFromLodestarXYZPictureBox.Size = new System.Drawing.Size(24, 24);
            this.m_TcvrFromLodestarXYZPictureBox.TabIndex = 77;
            this.m_TcvrFromLodestarXYZPictureBox.TabStop = false;
            this.m_TcvrFromLodestarXYZPictureBox.Click += new System.EventHandler(this.m_TcvrFromLodestarXYZPictureBox_Click);
            // 
            // m_TcvrFromVesselXYZPictureBox
            // 
            this.m_TcvrFromVesselXYZPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("m_TcvrFromVesselXYZPictureBox.Image")));
            this.m_TcvrFromVesselXYZPictureBox.Location = new System.Drawing.Point(493, 47);
            this.m_TcvrFromVesselXYZPictureBox.Name = "m_TcvrFromVesselXYZPictureBox";
            this.m_TcvrFromVesselXYZPictureBox.Size = new System.Drawing.Size(24, 24);
            this.m_TcvrFromVesselXYZPictureBox.TabIndex = 77;
            this.m_TcvrFromVesselXYZPictureBox.TabStop = false;
            this.m_TcvrFromVesselXYZPictureBox.Visible = false;
            this.m_TcvrFromVesselXYZPictureBox.Click += new System.EventHandler(this.m_TcvrFromVesselXYZPictureBox_Click);
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label20.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.label20.Location = new System.Drawing.Point(363, 149);
            this.label20.Margin = new System.Windows.Forms.Padding(3);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(25, 26);
            this.label20.TabIndex = 60;
            this.label20.Text = "=";
            this.label20.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label19.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.label19.Location = new System.Drawing.Point(363, 114);
            this.label19.Margin = new System.Windows.Forms.Padding(3);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(25, 26);
            this.label19.TabIndex = 60;
            this.label19.Text = "=";
            this.label19.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label18.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.label18.Location = new System.Drawing.Point(363, 80);
            this.label18.Margin = new System.Windows.Forms.Padding(3);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(25, 26);
            this.label18.TabIndex = 60;
            this.label18.Text = "=";
            this.label18.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // standardGroupBox2
            // 
            this.standardGroupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.standardGroupBox2.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox2.Controls.Add(this.m_T3);
            this.standardGroupBox2.Controls.Add(this.m_T2);
            this.standardGroupBox2.Controls.Add(this.m_T1);
            this.standardGroupBox2.Controls.Add(this.m_VesselToLodestarOrientationPictureBox);
            this.standardGroupBox2.Controls.Add(this.m_TcvrToVesselOrientationPictureBox);
            this.standardGroupBox2.Controls.Add(this.m_LodestarToTcvrOrientationPictureBox);
            this.standardGroupBox2.Controls.Add(this.m_LodestarToTcvrPitch);
            this.standardGroupBox2.Controls.Add(this.m_YellowLabel2);
            this.standardGroupBox2.Controls.Add(this.m_CyanLabel2);
            this.standardGroupBox2.Controls.Add(this.label12);
            this.standardGroupBox2.Controls.Add(this.m_LabelRoll);
            this.standardGroupBox2.Controls.Add(this.m_VesselToLodestarRoll);
            this.standardGroupBox2.Controls.Add(this.m_LabelPitch);
            this.standardGroupBox2.Controls.Add(this.m_VesselToLodestarPitch);
            this.standardGroupBox2.Controls.Add(this.m_GreenLabel2);
            this.standardGroupBox2.Controls.Add(this.m_LodestarToTcvrRoll);
            this.standardGroupBox2.Controls.Add(this.m_VesselToLodestarHeading);
            this.standardGroupBox2.Controls.Add(this.label26);
            this.standardGroupBox2.Controls.Add(this.label25);
            this.standardGroupBox2.Controls.Add(this.m_LodestarToTcvrHeading);
            this.standardGroupBox2.Controls.Add(this.label24);
            this.standardGroupBox2.Controls.Add(this.m_TcvrToVesselRoll);
            this.standardGroupBox2.Controls.Add(this.m_TcvrToVesselPitch);
            this.standardGroupBox2.Controls.Add(this.m_TcvrToVesselHeading);
            this.standardGroupBox2.Controls.Add(this.m_UnitRoll);
            this.standardGroupBox2.Controls.Add(this.m_UnitPitch);
            this.standardGroupBox2.Controls.Add(this.label3);
            this.standardGroupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox2.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.standardGroupBox2.Location = new System.Drawing.Point(12, 278);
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
            // m_VesselToLodestarOrientationPictureBox
            // 
            this.m_VesselToLodestarOrientationPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("m_VesselToLodestarOrientationPictureBox.Image")));
            this.m_VesselToLodestarOrientationPictureBox.Location = new System.Drawing.Point(340, 46);
            this.m_VesselToLodestarOrientationPictureBox.Name = "m_VesselToLodestarOrientationPictureBox";
            this.m_VesselToLodestarOrientationPictureBox.Size = new System.Drawing.Size(24, 24);
            this.m_VesselToLodestarOrientationPictureBox.TabIndex = 77;
            this.m_VesselToLodestarOrientationPictureBox.TabStop = false;
            this.m_VesselToLodestarOrientationPictureBox.Click += new System.EventHandler(this.m_VesselToLodestarOrientationPictureBox_Click);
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
            // m_LodestarToTcvrOrientationPictureBox
            // 
            this.m_LodestarToTcvrOrientationPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("m_LodestarToTcvrOrientationPictureBox.Image")));
            this.m_LodestarToTcvrOrientationPictureBox.Location = new System.Drawing.Point(164, 46);
            this.m_LodestarToTcvrOrientationPictureBox.Name = "m_LodestarToTcvrOrientationPictureBox";
            this.m_LodestarToTcvrOrientationPictureBox.Size = new System.Drawing.Size(24, 24);
            this.m_LodestarToTcvrOrientationPictureBox.TabIndex = 77;
            this.m_LodestarToTcvrOrientationPictureBox.TabStop = false;
            this.m_LodestarToTcvrOrientationPictureBox.Click += new System.EventHandler(this.m_LodestarToTcvrOrientationPictureBox_Click);
            // 
            // m_YellowLabel2
            // 
            this.m_YellowLabel2.AutoSize = true;
            this.m_YellowLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.m_YellowLabel2.ForeColor = System.Drawing.Color.Yellow;
            this.m_YellowLabel2.Location = new System.Drawing.Point(73, 46);
            this.m_YellowLabel2.Margin = new System.Windows.Forms.Padding(3);
            this.m_YellowLabel2.Name = "m_YellowLabel2";
            this.m_YellowLabel2.Size = new System.Drawing.Size(85, 26);
            this.m_YellowLabel2.TabIndex = 76;
            this.m_YellowLabel2.Text = "Lodestar to Tcvr\r\n(Calculated)";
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
            this.m_GreenLabel2.Size = new System.Drawing.Size(101, 26);
            this.m_GreenLabel2.TabIndex = 74;
            this.m_GreenLabel2.Text = "Ship to Lodestar\r\n(Attitude Calibration)";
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
            this.m_Graphic.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_Graphic.Location = new System.Drawing.Point(580, 80);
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
            this.m_OKButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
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
            this.m_OKButton.Location = new System.Drawing.Point(712, 417);
            this.m_OKButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.OrangeLook = false;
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
            this.m_CancelButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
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
            this.m_CancelButton.Location = new System.Drawing.Point(798, 417);
            this.m_CancelButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.OrangeLook = false;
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
            this.m_UndoAllChangesButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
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
            this.m_UndoAllChangesButton.Location = new System.Drawing.Point(575, 417);
            this.m_UndoAllChangesButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_UndoAllChangesButton.Name = "m_UndoAllChangesButton";
            this.m_UndoAllChangesButton.OrangeLook = false;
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
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.label1.Location = new System.Drawing.Point(578, 381);
            this.label1.Margin = new System.Windows.Forms.Padding(3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(70, 15);
            this.label1.TabIndex = 46;
            this.label1.Text = "Click on the";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.label2.Location = new System.Drawing.Point(674, 381);
            this.label2.Margin = new System.Windows.Forms.Padding(3);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(130, 15);
            this.label2.TabIndex = 46;
            this.label2.Text = "to lock or unlock fields.";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(652, 375);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(16, 21);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox2.TabIndex = 77;
            this.pictureBox2.TabStop = false;
            // 
            // m_radioButtonMountingGyroUSBL
            // 
            this.m_radioButtonMountingGyroUSBL.AllowClick = true;
            this.m_radioButtonMountingGyroUSBL.AutoCheck = false;
            this.m_radioButtonMountingGyroUSBL.AutoSize = true;
            this.m_radioButtonMountingGyroUSBL.BackColor = System.Drawing.Color.Black;
            this.m_radioButtonMountingGyroUSBL.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_radioButtonMountingGyroUSBL.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_radioButtonMountingGyroUSBL.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_radioButtonMountingGyroUSBL.HighlightForeColor = System.Drawing.Color.Black;
            this.m_radioButtonMountingGyroUSBL.HighlightOnUserModify = true;
            this.m_radioButtonMountingGyroUSBL.Location = new System.Drawing.Point(13, 22);
            this.m_radioButtonMountingGyroUSBL.Margin = new System.Windows.Forms.Padding(5);
            this.m_radioButtonMountingGyroUSBL.Name = "m_radioButtonMountingGyroUSBL";
            this.m_radioButtonMountingGyroUSBL.Size = new System.Drawing.Size(175, 20);
            this.m_radioButtonMountingGyroUSBL.TabIndex = 80;
            this.m_radioButtonMountingGyroUSBL.TabStop = true;
            this.m_radioButtonMountingGyroUSBL.Text = "GyroUSBL (single housing)";
            this.m_radioButtonMountingGyroUSBL.UserModified = false;
            this.m_radioButtonMountingGyroUSBL.UseVisualStyleBackColor = false;
            this.m_radioButtonMountingGyroUSBL.CheckedChanged += new System.EventHandler(this.m_radioButtonMountingGyroUSBL_CheckedChanged);
            // 
            // m_radioButtonMountingSeparates
            // 
            this.m_radioButtonMountingSeparates.AllowClick = true;
            this.m_radioButtonMountingSeparates.AutoCheck = false;
            this.m_radioButtonMountingSeparates.AutoSize = true;
            this.m_radioButtonMountingSeparates.BackColor = System.Drawing.Color.Black;
            this.m_radioButtonMountingSeparates.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_radioButtonMountingSeparates.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_radioButtonMountingSeparates.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_radioButtonMountingSeparates.HighlightForeColor = System.Drawing.Color.Black;
            this.m_radioButtonMountingSeparates.HighlightOnUserModify = true;
            this.m_radioButtonMountingSeparates.Location = new System.Drawing.Point(198, 22);
            this.m_radioButtonMountingSeparates.Margin = new System.Windows.Forms.Padding(5);
            this.m_radioButtonMountingSeparates.Name = "m_radioButtonMountingSeparates";
            this.m_radioButtonMountingSeparates.Size = new System.Drawing.Size(186, 20);
            this.m_radioButtonMountingSeparates.TabIndex = 81;
            this.m_radioButtonMountingSeparates.TabStop = true;
            this.m_radioButtonMountingSeparates.Text = "Separate USBL and Lodestar";
            this.m_radioButtonMountingSeparates.UserModified = false;
            this.m_radioButtonMountingSeparates.UseVisualStyleBackColor = false;
            this.m_radioButtonMountingSeparates.CheckedChanged += new System.EventHandler(this.m_radioButtonMountingSeparates_CheckedChanged);
            // 
            // standardGroupBox3
            // 
            this.standardGroupBox3.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox3.Controls.Add(this.m_radioButtonMountingGyroUSBL);
            this.standardGroupBox3.Controls.Add(this.m_radioButtonMountingSeparates);
            this.standardGroupBox3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox3.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.standardGroupBox3.Location = new System.Drawing.Point(12, 12);
            this.standardGroupBox3.Name = "standardGroupBox3";
            this.standardGroupBox3.Size = new System.Drawing.Size(548, 58);
            this.standardGroupBox3.TabIndex = 82;
            this.standardGroupBox3.TabStop = false;
            this.standardGroupBox3.Text = "Transceiver / Lodestar mounting configuration";
            // 
            // LodestarOffsetsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(888, 487);
            this.Controls.Add(this.standardGroupBox3);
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
            this.Name = "LodestarOffsetsForm";
            this.Text = "Lodestar Offsets";
            this.standardGroupBox1.ResumeLayout(false);
            this.standardGroupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_LodestarFromVesselXYZPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_TcvrFromLodestarXYZPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_TcvrFromVesselXYZPictureBox)).EndInit();
            this.standardGroupBox2.ResumeLayout(false);
            this.standardGroupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_T3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_T2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_T1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_VesselToLodestarOrientationPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_TcvrToVesselOrientationPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_LodestarToTcvrOrientationPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_Graphic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.standardGroupBox3.ResumeLayout(false);
            this.standardGroupBox3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Ixmebex.UIControls.NumericBox m_LodestarFromVesselDown;
        private Ixmebex.UIControls.NumericBox m_LodestarFromVesselStarboard;
        private Ixmebex.UIControls.NumericBox m_LodestarFromVesselForward;
        private Ixmebex.UIControls.NumericBox m_VesselToLodestarHeading;
        private Ixmebex.UIControls.NumericBox m_VesselToLodestarPitch;
        private Ixmebex.UIControls.NumericBox m_VesselToLodestarRoll;
        private Ixmebex.UIControls.NumericBox m_TcvrFromVesselDown;
        private Ixmebex.UIControls.NumericBox m_TcvrFromVesselStarboard;
        private Ixmebex.UIControls.NumericBox m_TcvrFromVesselForward;
        private Ixmebex.UIControls.NumericBox m_TcvrToVesselHeading;
        private Ixmebex.UIControls.NumericBox m_TcvrToVesselPitch;
        private Ixmebex.UIControls.NumericBox m_TcvrToVesselRoll;
        private Ixmebex.UIControls.NumericBox m_TcvrFromLodestarDown;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label m_DownUnitLabel;
        private Ixmebex.UIControls.NumericBox m_TcvrFromLodestarStarboard;
        private Ixmebex.UIControls.NumericBox m_TcvrFromLodestarForward;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label m_StarboardUnitLabel;
        private System.Windows.Forms.Label m_ForwardUnitLabel;
        private Ixmebex.UIControls.NumericBox m_LodestarToTcvrHeading;
        private System.Windows.Forms.Label label3;
        private Ixmebex.UIControls.NumericBox m_LodestarToTcvrPitch;
        private Ixmebex.UIControls.NumericBox m_LodestarToTcvrRoll;
        private System.Windows.Forms.Label m_LabelPitch;
        private System.Windows.Forms.Label m_LabelRoll;
        private System.Windows.Forms.Label m_UnitPitch;
        private System.Windows.Forms.Label m_UnitRoll;
        private System.Windows.Forms.Label m_GreenLabel1;
        private System.Windows.Forms.Label m_CyanLabel1;
        private System.Windows.Forms.Label m_YellowLabel1;
        private Ixmebex.UIControls.StandardGroupBox standardGroupBox1;
        private Ixmebex.UIControls.StandardGroupBox standardGroupBox2;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label m_YellowLabel2;
        private System.Windows.Forms.Label m_CyanLabel2;
        private System.Windows.Forms.Label m_GreenLabel2;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.PictureBox m_Graphic;
        private System.Windows.Forms.PictureBox m_TcvrFromLodestarXYZPictureBox;
        private System.Windows.Forms.PictureBox m_LodestarToTcvrOrientationPictureBox;
        private UIControls.StandardButton m_OKButton;
        private UIControls.StandardButton m_CancelButton;
        private System.Windows.Forms.PictureBox m_LodestarFromVesselXYZPictureBox;
        private System.Windows.Forms.PictureBox m_TcvrFromVesselXYZPictureBox;
        private System.Windows.Forms.PictureBox m_VesselToLodestarOrientationPictureBox;
        private System.Windows.Forms.PictureBox m_TcvrToVesselOrientationPictureBox;
        private UIControls.StandardButton m_UndoAllChangesButton;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.PictureBox m_T1;
        private System.Windows.Forms.PictureBox m_T3;
        private System.Windows.Forms.PictureBox m_T2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.PictureBox pictureBox2;
        private UIControls.StandardRadioButton m_radioButtonMountingGyroUSBL;
        private UIControls.StandardRadioButton m_radioButtonMountingSeparates;
        private System.Windows.Forms.PictureBox pictureBox4;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.PictureBox pictureBox1;
        private UIControls.StandardGroupBox standardGroupBox3;
    }
}
