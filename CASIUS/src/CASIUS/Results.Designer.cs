using Ixmebex.CASIUS.UIControls;

namespace CASIUS
{
    public class Results : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private bool m_bCanEnableResultsButton = false;

        private Chart2DTabPage m_Chart2DVesselTrack;
        private Chart2DTabPage m_Chart2DBefore;
        private Chart2DTabPage m_Chart2DAfter;
        private Chart2DTabPage m_Chart3DBefore;
        private Chart2DTabPage m_Chart3DAfter;
        private NavTabPage ReportTab;
        private MinMaxEN m_vessel_limits;
        private MinMaxEN m_LimitsBefore;
        private MinMaxEN m_LimitsAfter;
        private string m_sCommandArgument;
        private System.Windows.Forms.Form m_pParent;

        private Ixmebex.CASIUS.UIControls.NavTabPage Report;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label Calculated;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox Accuracy_Heading;
        private System.Windows.Forms.TextBox Calc_Heading;
        private System.Windows.Forms.TextBox Accuracy_Roll;
        private System.Windows.Forms.TextBox Calc_Roll;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox Accuracy_Pitch;
        private System.Windows.Forms.TextBox Calc_Pitch;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox Accuracy_ForwardOffset;
        private System.Windows.Forms.TextBox Calc_ForwardOffset;
        private System.Windows.Forms.TextBox Accuracy_StarboardOffset;
        private System.Windows.Forms.TextBox Calc_StarboardOffset;
        private System.Windows.Forms.TextBox Accuracy_SoundVelocity;
        private System.Windows.Forms.TextBox Calc_SoundVelocity;
        private System.Windows.Forms.TextBox Accuracy_Depth;
        private System.Windows.Forms.TextBox Calc_Depth;
        private System.Windows.Forms.TextBox Accuracy_Northings;
        private System.Windows.Forms.TextBox Calc_Northings;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox Accuracy_Eastings;
        private System.Windows.Forms.TextBox Calc_Eastings;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox After_CEP;
        private System.Windows.Forms.TextBox After_1Sigma;
        private System.Windows.Forms.TextBox Before_CEP;
        private System.Windows.Forms.TextBox Before_1Sigma;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.TextBox After_2Drms;
        private System.Windows.Forms.TextBox Before_2Drms;
        private System.Windows.Forms.TextBox After_2Sigma;
        private System.Windows.Forms.TextBox After_1Drms;
        private System.Windows.Forms.TextBox Before_2Sigma;
        private System.Windows.Forms.TextBox Before_1Drms;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.TextBox Attitude_Residuals;
        private System.Windows.Forms.TextBox Attitude_Fixes;
        private System.Windows.Forms.TextBox BoxIn_Residuals;
        private System.Windows.Forms.TextBox BoxIn_Fixes;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.TextBox Attitude_DepthAided;
        private System.Windows.Forms.TextBox Attitude_Iterations;
        private System.Windows.Forms.TextBox BoxIn_Iterations;
        private System.Windows.Forms.TextBox After_2Drms_p;
        private System.Windows.Forms.TextBox Before_2Drms_p;
        private System.Windows.Forms.TextBox After_2Sigma_p;
        private System.Windows.Forms.TextBox After_1Drms_p;
        private System.Windows.Forms.TextBox Before_2Sigma_p;
        private System.Windows.Forms.TextBox Before_1Drms_p;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.TextBox After_CEP_p;
        private System.Windows.Forms.TextBox After_1Sigma_p;
        private System.Windows.Forms.TextBox Before_CEP_p;
        private System.Windows.Forms.TextBox Before_1Sigma_p;
        private System.Windows.Forms.Button ExportResultsButton;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.TextBox Before_Heading;
        private System.Windows.Forms.TextBox Before_Roll;
        private System.Windows.Forms.TextBox Before_Pitch;
        private System.Windows.Forms.Label label29;
        private System.Windows.Forms.TextBox Before_ForwardOffset;
        private System.Windows.Forms.TextBox Before_StarboardOffset;
        private System.Windows.Forms.TextBox Before_SoundVelocity;
        private System.Windows.Forms.TextBox Before_Depth;
        private System.Windows.Forms.TextBox Before_Northings;
        private System.Windows.Forms.TextBox Before_Eastings;
        private Ixmebex.CASIUS.UIControls.RoundedTabDrawer m_roundedTabDrawer;
        private Ixmebex.CASIUS.UIControls.NavTabControl tabControl1;

        public Results(System.Windows.Forms.Form pParent, string sCommandArgument)
        {
            m_pParent = pParent;
            m_sCommandArgument = sCommandArgument;
            InitializeComponent();
            ReportTab = null;

            m_Chart2DVesselTrack = null;
            m_Chart2DBefore = null;
            m_Chart2DAfter = null;
            m_Chart3DBefore = null;
            m_Chart3DAfter = null;

            m_vessel_limits = new MinMaxEN();
            m_LimitsBefore = new MinMaxEN();
            m_LimitsAfter = new MinMaxEN();

            m_bCanEnableResultsButton = false;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            SafeDispose(ReportTab);

            SafeDispose(m_Chart2DVesselTrack);
            SafeDispose(m_Chart2DBefore);
            SafeDispose(m_Chart2DAfter);
            SafeDispose(m_Chart3DBefore);
            SafeDispose(m_Chart3DAfter);


            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void SafeDispose(System.IDisposable o)
        {
            if (o != null)
            {
                o.Dispose();
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Results));
            this.tabControl1 = new Ixmebex.CASIUS.UIControls.NavTabControl();
            this.Report = new Ixmebex.CASIUS.UIControls.NavTabPage();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.label20 = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.Attitude_Residuals = new System.Windows.Forms.TextBox();
            this.Attitude_Fixes = new System.Windows.Forms.TextBox();
            this.BoxIn_Residuals = new System.Windows.Forms.TextBox();
            this.BoxIn_Fixes = new System.Windows.Forms.TextBox();
            this.label24 = new System.Windows.Forms.Label();
            this.label25 = new System.Windows.Forms.Label();
            this.label26 = new System.Windows.Forms.Label();
            this.Attitude_DepthAided = new System.Windows.Forms.TextBox();
            this.Attitude_Iterations = new System.Windows.Forms.TextBox();
            this.BoxIn_Iterations = new System.Windows.Forms.TextBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.After_2Drms_p = new System.Windows.Forms.TextBox();
            this.Before_2Drms_p = new System.Windows.Forms.TextBox();
            this.After_2Sigma_p = new System.Windows.Forms.TextBox();
            this.After_1Drms_p = new System.Windows.Forms.TextBox();
            this.Before_2Sigma_p = new System.Windows.Forms.TextBox();
            this.Before_1Drms_p = new System.Windows.Forms.TextBox();
            this.label21 = new System.Windows.Forms.Label();
            this.label27 = new System.Windows.Forms.Label();
            this.After_CEP_p = new System.Windows.Forms.TextBox();
            this.After_1Sigma_p = new System.Windows.Forms.TextBox();
            this.Before_CEP_p = new System.Windows.Forms.TextBox();
            this.Before_1Sigma_p = new System.Windows.Forms.TextBox();
            this.label19 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.After_2Drms = new System.Windows.Forms.TextBox();
            this.Before_2Drms = new System.Windows.Forms.TextBox();
            this.After_2Sigma = new System.Windows.Forms.TextBox();
            this.After_1Drms = new System.Windows.Forms.TextBox();
            this.Before_2Sigma = new System.Windows.Forms.TextBox();
            this.Before_1Drms = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.After_CEP = new System.Windows.Forms.TextBox();
            this.After_1Sigma = new System.Windows.Forms.TextBox();
            this.Before_CEP = new System.Windows.Forms.TextBox();
            this.Before_1Sigma = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label28 = new System.Windows.Forms.Label();
            this.Before_Heading = new System.Windows.Forms.TextBox();
            this.Before_Roll = new System.Windows.Forms.TextBox();
            this.Before_Pitch = new System.Windows.Forms.TextBox();
            this.ExportResultsButton = new System.Windows.Forms.Button();
            this.label10 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.Calc_Pitch = new System.Windows.Forms.TextBox();
            this.Accuracy_Pitch = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.Calc_Roll = new System.Windows.Forms.TextBox();
            this.Accuracy_Heading = new System.Windows.Forms.TextBox();
            this.Accuracy_Roll = new System.Windows.Forms.TextBox();
            this.Calc_Heading = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label29 = new System.Windows.Forms.Label();
            this.Before_ForwardOffset = new System.Windows.Forms.TextBox();
            this.Before_StarboardOffset = new System.Windows.Forms.TextBox();
            this.Before_SoundVelocity = new System.Windows.Forms.TextBox();
            this.Before_Depth = new System.Windows.Forms.TextBox();
            this.Before_Northings = new System.Windows.Forms.TextBox();
            this.Before_Eastings = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.Accuracy_ForwardOffset = new System.Windows.Forms.TextBox();
            this.Calc_ForwardOffset = new System.Windows.Forms.TextBox();
            this.Accuracy_StarboardOffset = new System.Windows.Forms.TextBox();
            this.Calc_StarboardOffset = new System.Windows.Forms.TextBox();
            this.Accuracy_SoundVelocity = new System.Windows.Forms.TextBox();
            this.Calc_SoundVelocity = new System.Windows.Forms.TextBox();
            this.Accuracy_Depth = new System.Windows.Forms.TextBox();
            this.Calc_Depth = new System.Windows.Forms.TextBox();
            this.Accuracy_Northings = new System.Windows.Forms.TextBox();
            this.Calc_Northings = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.Accuracy_Eastings = new System.Windows.Forms.TextBox();
            this.Calc_Eastings = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.Calculated = new System.Windows.Forms.Label();
            this.m_roundedTabDrawer = new Ixmebex.CASIUS.UIControls.RoundedTabDrawer();
            this.tabControl1.SuspendLayout();
            this.Report.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.ActiveColor = System.Drawing.SystemColors.Control;
            this.tabControl1.BackColor = System.Drawing.SystemColors.Control;
            this.tabControl1.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(169)))), ((int)(((byte)(169)))), ((int)(((byte)(169)))));
            this.tabControl1.Controls.Add(this.Report);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.HighlightColor = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127)))));
            this.tabControl1.ImageIndex = -1;
            this.tabControl1.ImageList = null;
            this.tabControl1.InactiveColor = System.Drawing.SystemColors.Control;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.ScrollButtonStyle = Ixmebex.CASIUS.UIControls.NavScrollButtonStyle.Never;
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.SelectedTab = this.Report;
            this.tabControl1.ShadowColor = System.Drawing.Color.FromArgb(((int)(((byte)(160)))), ((int)(((byte)(160)))), ((int)(((byte)(160)))));
            this.tabControl1.Size = new System.Drawing.Size(823, 707);
            this.tabControl1.TabDock = System.Windows.Forms.DockStyle.Top;
            this.tabControl1.TabDrawer = this.m_roundedTabDrawer;
            this.tabControl1.TabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabControl1.TabIndex = 0;
            // 
            // Report
            // 
            this.Report.Controls.Add(this.groupBox4);
            this.Report.Controls.Add(this.groupBox3);
            this.Report.Controls.Add(this.groupBox2);
            this.Report.Controls.Add(this.groupBox1);
            this.Report.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Report.ImageIndex = -1;
            this.Report.Location = new System.Drawing.Point(4, 30);
            this.Report.Name = "Report";
            this.Report.Size = new System.Drawing.Size(815, 673);
            this.Report.TabIndex = 0;
            this.Report.Text = "Report";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.label20);
            this.groupBox4.Controls.Add(this.label22);
            this.groupBox4.Controls.Add(this.label23);
            this.groupBox4.Controls.Add(this.Attitude_Residuals);
            this.groupBox4.Controls.Add(this.Attitude_Fixes);
            this.groupBox4.Controls.Add(this.BoxIn_Residuals);
            this.groupBox4.Controls.Add(this.BoxIn_Fixes);
            this.groupBox4.Controls.Add(this.label24);
            this.groupBox4.Controls.Add(this.label25);
            this.groupBox4.Controls.Add(this.label26);
            this.groupBox4.Controls.Add(this.Attitude_DepthAided);
            this.groupBox4.Controls.Add(this.Attitude_Iterations);
            this.groupBox4.Controls.Add(this.BoxIn_Iterations);
            this.groupBox4.Location = new System.Drawing.Point(12, 508);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(795, 157);
            this.groupBox4.TabIndex = 52;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "General";
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(35, 129);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(137, 13);
            this.label20.TabIndex = 50;
            this.label20.Text = "Average weighted residuals";
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(61, 77);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(111, 13);
            this.label22.TabIndex = 47;
            this.label22.Text = "Number of Fixes Used";
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(66, 103);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(106, 13);
            this.label23.TabIndex = 46;
            this.label23.Text = "Number Depth Aided";
            // 
            // Attitude_Residuals
            // 
            this.Attitude_Residuals.Location = new System.Drawing.Point(275, 126);
            this.Attitude_Residuals.Name = "Attitude_Residuals";
            this.Attitude_Residuals.ReadOnly = true;
            this.Attitude_Residuals.Size = new System.Drawing.Size(91, 20);
            this.Attitude_Residuals.TabIndex = 43;
            this.Attitude_Residuals.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Attitude_Fixes
            // 
            this.Attitude_Fixes.Location = new System.Drawing.Point(275, 74);
            this.Attitude_Fixes.Name = "Attitude_Fixes";
            this.Attitude_Fixes.ReadOnly = true;
            this.Attitude_Fixes.Size = new System.Drawing.Size(91, 20);
            this.Attitude_Fixes.TabIndex = 42;
            this.Attitude_Fixes.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // BoxIn_Residuals
            // 
            this.BoxIn_Residuals.Location = new System.Drawing.Point(178, 126);
            this.BoxIn_Residuals.Name = "BoxIn_Residuals";
            this.BoxIn_Residuals.ReadOnly = true;
            this.BoxIn_Residuals.Size = new System.Drawing.Size(91, 20);
            this.BoxIn_Residuals.TabIndex = 41;
            this.BoxIn_Residuals.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // BoxIn_Fixes
            // 
            this.BoxIn_Fixes.Location = new System.Drawing.Point(178, 74);
            this.BoxIn_Fixes.Name = "BoxIn_Fixes";
            this.BoxIn_Fixes.ReadOnly = true;
            this.BoxIn_Fixes.Size = new System.Drawing.Size(91, 20);
            this.BoxIn_Fixes.TabIndex = 40;
            this.BoxIn_Fixes.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(70, 51);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(102, 13);
            this.label24.TabIndex = 39;
            this.label24.Text = "Number of Iterations";
            // 
            // label25
            // 
            this.label25.Location = new System.Drawing.Point(286, 14);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(69, 31);
            this.label25.TabIndex = 38;
            this.label25.Text = "Transceiver Attitude";
            this.label25.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.label25.UseCompatibleTextRendering = true;
            // 
            // label26
            // 
            this.label26.Location = new System.Drawing.Point(199, 14);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(49, 31);
            this.label26.TabIndex = 37;
            this.label26.Text = "Beacon Box In";
            this.label26.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.label26.UseCompatibleTextRendering = true;
            // 
            // Attitude_DepthAided
            // 
            this.Attitude_DepthAided.Location = new System.Drawing.Point(275, 100);
            this.Attitude_DepthAided.Name = "Attitude_DepthAided";
            this.Attitude_DepthAided.ReadOnly = true;
            this.Attitude_DepthAided.Size = new System.Drawing.Size(91, 20);
            this.Attitude_DepthAided.TabIndex = 34;
            this.Attitude_DepthAided.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Attitude_Iterations
            // 
            this.Attitude_Iterations.Location = new System.Drawing.Point(275, 48);
            this.Attitude_Iterations.Name = "Attitude_Iterations";
            this.Attitude_Iterations.ReadOnly = true;
            this.Attitude_Iterations.Size = new System.Drawing.Size(91, 20);
            this.Attitude_Iterations.TabIndex = 33;
            this.Attitude_Iterations.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // BoxIn_Iterations
            // 
            this.BoxIn_Iterations.Location = new System.Drawing.Point(178, 48);
            this.BoxIn_Iterations.Name = "BoxIn_Iterations";
            this.BoxIn_Iterations.ReadOnly = true;
            this.BoxIn_Iterations.Size = new System.Drawing.Size(91, 20);
            this.BoxIn_Iterations.TabIndex = 31;
            this.BoxIn_Iterations.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.After_2Drms_p);
            this.groupBox3.Controls.Add(this.Before_2Drms_p);
            this.groupBox3.Controls.Add(this.After_2Sigma_p);
            this.groupBox3.Controls.Add(this.After_1Drms_p);
            this.groupBox3.Controls.Add(this.Before_2Sigma_p);
            this.groupBox3.Controls.Add(this.Before_1Drms_p);
            this.groupBox3.Controls.Add(this.label21);
            this.groupBox3.Controls.Add(this.label27);
            this.groupBox3.Controls.Add(this.After_CEP_p);
            this.groupBox3.Controls.Add(this.After_1Sigma_p);
            this.groupBox3.Controls.Add(this.Before_CEP_p);
            this.groupBox3.Controls.Add(this.Before_1Sigma_p);
            this.groupBox3.Controls.Add(this.label19);
            this.groupBox3.Controls.Add(this.label18);
            this.groupBox3.Controls.Add(this.label17);
            this.groupBox3.Controls.Add(this.label16);
            this.groupBox3.Controls.Add(this.After_2Drms);
            this.groupBox3.Controls.Add(this.Before_2Drms);
            this.groupBox3.Controls.Add(this.After_2Sigma);
            this.groupBox3.Controls.Add(this.After_1Drms);
            this.groupBox3.Controls.Add(this.Before_2Sigma);
            this.groupBox3.Controls.Add(this.Before_1Drms);
            this.groupBox3.Controls.Add(this.label15);
            this.groupBox3.Controls.Add(this.label14);
            this.groupBox3.Controls.Add(this.label13);
            this.groupBox3.Controls.Add(this.After_CEP);
            this.groupBox3.Controls.Add(this.After_1Sigma);
            this.groupBox3.Controls.Add(this.Before_CEP);
            this.groupBox3.Controls.Add(this.Before_1Sigma);
            this.groupBox3.Location = new System.Drawing.Point(12, 309);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(795, 193);
            this.groupBox3.TabIndex = 51;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Statistics";
            // 
            // After_2Drms_p
            // 
            this.After_2Drms_p.Location = new System.Drawing.Point(469, 163);
            this.After_2Drms_p.Name = "After_2Drms_p";
            this.After_2Drms_p.ReadOnly = true;
            this.After_2Drms_p.Size = new System.Drawing.Size(91, 20);
            this.After_2Drms_p.TabIndex = 62;
            this.After_2Drms_p.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Before_2Drms_p
            // 
            this.Before_2Drms_p.Location = new System.Drawing.Point(372, 163);
            this.Before_2Drms_p.Name = "Before_2Drms_p";
            this.Before_2Drms_p.ReadOnly = true;
            this.Before_2Drms_p.Size = new System.Drawing.Size(91, 20);
            this.Before_2Drms_p.TabIndex = 61;
            this.Before_2Drms_p.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // After_2Sigma_p
            // 
            this.After_2Sigma_p.Location = new System.Drawing.Point(469, 137);
            this.After_2Sigma_p.Name = "After_2Sigma_p";
            this.After_2Sigma_p.ReadOnly = true;
            this.After_2Sigma_p.Size = new System.Drawing.Size(91, 20);
            this.After_2Sigma_p.TabIndex = 60;
            this.After_2Sigma_p.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // After_1Drms_p
            // 
            this.After_1Drms_p.Location = new System.Drawing.Point(469, 111);
            this.After_1Drms_p.Name = "After_1Drms_p";
            this.After_1Drms_p.ReadOnly = true;
            this.After_1Drms_p.Size = new System.Drawing.Size(91, 20);
            this.After_1Drms_p.TabIndex = 59;
            this.After_1Drms_p.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Before_2Sigma_p
            // 
            this.Before_2Sigma_p.Location = new System.Drawing.Point(372, 137);
            this.Before_2Sigma_p.Name = "Before_2Sigma_p";
            this.Before_2Sigma_p.ReadOnly = true;
            this.Before_2Sigma_p.Size = new System.Drawing.Size(91, 20);
            this.Before_2Sigma_p.TabIndex = 58;
            this.Before_2Sigma_p.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Before_1Drms_p
            // 
            this.Before_1Drms_p.Location = new System.Drawing.Point(372, 111);
            this.Before_1Drms_p.Name = "Before_1Drms_p";
            this.Before_1Drms_p.ReadOnly = true;
            this.Before_1Drms_p.Size = new System.Drawing.Size(91, 20);
            this.Before_1Drms_p.TabIndex = 57;
            this.Before_1Drms_p.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label21
            // 
            this.label21.Location = new System.Drawing.Point(480, 16);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(69, 40);
            this.label21.TabIndex = 56;
            this.label21.Text = "After CASIUS (%\u00A0depth)";
            this.label21.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.label21.UseCompatibleTextRendering = true;
            // 
            // label27
            // 
            this.label27.Location = new System.Drawing.Point(385, 16);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(69, 40);
            this.label27.TabIndex = 55;
            this.label27.Text = "Before CASIUS (%\u00A0depth)";
            this.label27.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.label27.UseCompatibleTextRendering = true;
            // 
            // After_CEP_p
            // 
            this.After_CEP_p.Location = new System.Drawing.Point(469, 85);
            this.After_CEP_p.Name = "After_CEP_p";
            this.After_CEP_p.ReadOnly = true;
            this.After_CEP_p.Size = new System.Drawing.Size(91, 20);
            this.After_CEP_p.TabIndex = 54;
            this.After_CEP_p.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // After_1Sigma_p
            // 
            this.After_1Sigma_p.Location = new System.Drawing.Point(469, 59);
            this.After_1Sigma_p.Name = "After_1Sigma_p";
            this.After_1Sigma_p.ReadOnly = true;
            this.After_1Sigma_p.Size = new System.Drawing.Size(91, 20);
            this.After_1Sigma_p.TabIndex = 53;
            this.After_1Sigma_p.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Before_CEP_p
            // 
            this.Before_CEP_p.Location = new System.Drawing.Point(372, 85);
            this.Before_CEP_p.Name = "Before_CEP_p";
            this.Before_CEP_p.ReadOnly = true;
            this.Before_CEP_p.Size = new System.Drawing.Size(91, 20);
            this.Before_CEP_p.TabIndex = 52;
            this.Before_CEP_p.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Before_1Sigma_p
            // 
            this.Before_1Sigma_p.Location = new System.Drawing.Point(372, 59);
            this.Before_1Sigma_p.Name = "Before_1Sigma_p";
            this.Before_1Sigma_p.ReadOnly = true;
            this.Before_1Sigma_p.Size = new System.Drawing.Size(91, 20);
            this.Before_1Sigma_p.TabIndex = 51;
            this.Before_1Sigma_p.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(6, 140);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(166, 13);
            this.label19.TabIndex = 50;
            this.label19.Text = "86.5% Beacon Positions (2 sigma)";
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(9, 166);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(163, 13);
            this.label18.TabIndex = 49;
            this.label18.Text = "98.2% Beacon Positions (2 Drms)";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(9, 114);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(163, 13);
            this.label17.TabIndex = 47;
            this.label17.Text = "63.2% Beacon Positions (1 Drms)";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(21, 88);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(151, 13);
            this.label16.TabIndex = 46;
            this.label16.Text = "50.0% Beacon Positions (CEP)";
            // 
            // After_2Drms
            // 
            this.After_2Drms.Location = new System.Drawing.Point(275, 163);
            this.After_2Drms.Name = "After_2Drms";
            this.After_2Drms.ReadOnly = true;
            this.After_2Drms.Size = new System.Drawing.Size(91, 20);
            this.After_2Drms.TabIndex = 45;
            this.After_2Drms.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Before_2Drms
            // 
            this.Before_2Drms.Location = new System.Drawing.Point(178, 163);
            this.Before_2Drms.Name = "Before_2Drms";
            this.Before_2Drms.ReadOnly = true;
            this.Before_2Drms.Size = new System.Drawing.Size(91, 20);
            this.Before_2Drms.TabIndex = 44;
            this.Before_2Drms.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // After_2Sigma
            // 
            this.After_2Sigma.Location = new System.Drawing.Point(275, 137);
            this.After_2Sigma.Name = "After_2Sigma";
            this.After_2Sigma.ReadOnly = true;
            this.After_2Sigma.Size = new System.Drawing.Size(91, 20);
            this.After_2Sigma.TabIndex = 43;
            this.After_2Sigma.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // After_1Drms
            // 
            this.After_1Drms.Location = new System.Drawing.Point(275, 111);
            this.After_1Drms.Name = "After_1Drms";
            this.After_1Drms.ReadOnly = true;
            this.After_1Drms.Size = new System.Drawing.Size(91, 20);
            this.After_1Drms.TabIndex = 42;
            this.After_1Drms.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Before_2Sigma
            // 
            this.Before_2Sigma.Location = new System.Drawing.Point(178, 137);
            this.Before_2Sigma.Name = "Before_2Sigma";
            this.Before_2Sigma.ReadOnly = true;
            this.Before_2Sigma.Size = new System.Drawing.Size(91, 20);
            this.Before_2Sigma.TabIndex = 41;
            this.Before_2Sigma.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Before_1Drms
            // 
            this.Before_1Drms.Location = new System.Drawing.Point(178, 111);
            this.Before_1Drms.Name = "Before_1Drms";
            this.Before_1Drms.ReadOnly = true;
            this.Before_1Drms.Size = new System.Drawing.Size(91, 20);
            this.Before_1Drms.TabIndex = 40;
            this.Before_1Drms.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(6, 62);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(166, 13);
            this.label15.TabIndex = 39;
            this.label15.Text = "39.4% Beacon Positions (1 sigma)";
            // 
            // label14
            // 
            this.label14.Location = new System.Drawing.Point(286, 16);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(69, 40);
            this.label14.TabIndex = 38;
            this.label14.Text = "After CASIUS (distance)";
            this.label14.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.label14.UseCompatibleTextRendering = true;
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(191, 16);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(69, 40);
            this.label13.TabIndex = 37;
            this.label13.Text = "Before CASIUS (distance)";
            this.label13.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.label13.UseCompatibleTextRendering = true;
            // 
            // After_CEP
            // 
            this.After_CEP.Location = new System.Drawing.Point(275, 85);
            this.After_CEP.Name = "After_CEP";
            this.After_CEP.ReadOnly = true;
            this.After_CEP.Size = new System.Drawing.Size(91, 20);
            this.After_CEP.TabIndex = 34;
            this.After_CEP.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // After_1Sigma
            // 
            this.After_1Sigma.Location = new System.Drawing.Point(275, 59);
            this.After_1Sigma.Name = "After_1Sigma";
            this.After_1Sigma.ReadOnly = true;
            this.After_1Sigma.Size = new System.Drawing.Size(91, 20);
            this.After_1Sigma.TabIndex = 33;
            this.After_1Sigma.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Before_CEP
            // 
            this.Before_CEP.Location = new System.Drawing.Point(178, 85);
            this.Before_CEP.Name = "Before_CEP";
            this.Before_CEP.ReadOnly = true;
            this.Before_CEP.Size = new System.Drawing.Size(91, 20);
            this.Before_CEP.TabIndex = 32;
            this.Before_CEP.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Before_1Sigma
            // 
            this.Before_1Sigma.Location = new System.Drawing.Point(178, 59);
            this.Before_1Sigma.Name = "Before_1Sigma";
            this.Before_1Sigma.ReadOnly = true;
            this.Before_1Sigma.Size = new System.Drawing.Size(91, 20);
            this.Before_1Sigma.TabIndex = 31;
            this.Before_1Sigma.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label28);
            this.groupBox2.Controls.Add(this.Before_Heading);
            this.groupBox2.Controls.Add(this.Before_Roll);
            this.groupBox2.Controls.Add(this.Before_Pitch);
            this.groupBox2.Controls.Add(this.ExportResultsButton);
            this.groupBox2.Controls.Add(this.label10);
            this.groupBox2.Controls.Add(this.label12);
            this.groupBox2.Controls.Add(this.label11);
            this.groupBox2.Controls.Add(this.Calc_Pitch);
            this.groupBox2.Controls.Add(this.Accuracy_Pitch);
            this.groupBox2.Controls.Add(this.label9);
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.Controls.Add(this.Calc_Roll);
            this.groupBox2.Controls.Add(this.Accuracy_Heading);
            this.groupBox2.Controls.Add(this.Accuracy_Roll);
            this.groupBox2.Controls.Add(this.Calc_Heading);
            this.groupBox2.Location = new System.Drawing.Point(12, 165);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(795, 138);
            this.groupBox2.TabIndex = 36;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Transceiver Attitude Results";
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.Location = new System.Drawing.Point(134, 56);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(38, 13);
            this.label28.TabIndex = 35;
            this.label28.Text = "Before";
            // 
            // Before_Heading
            // 
            this.Before_Heading.Location = new System.Drawing.Point(372, 53);
            this.Before_Heading.Name = "Before_Heading";
            this.Before_Heading.ReadOnly = true;
            this.Before_Heading.Size = new System.Drawing.Size(91, 20);
            this.Before_Heading.TabIndex = 34;
            this.Before_Heading.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Before_Roll
            // 
            this.Before_Roll.Location = new System.Drawing.Point(275, 53);
            this.Before_Roll.Name = "Before_Roll";
            this.Before_Roll.ReadOnly = true;
            this.Before_Roll.Size = new System.Drawing.Size(91, 20);
            this.Before_Roll.TabIndex = 33;
            this.Before_Roll.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Before_Pitch
            // 
            this.Before_Pitch.Location = new System.Drawing.Point(178, 53);
            this.Before_Pitch.Name = "Before_Pitch";
            this.Before_Pitch.ReadOnly = true;
            this.Before_Pitch.Size = new System.Drawing.Size(91, 20);
            this.Before_Pitch.TabIndex = 32;
            this.Before_Pitch.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // ExportResultsButton
            // 
            this.ExportResultsButton.BackColor = System.Drawing.SystemColors.Control;
            this.ExportResultsButton.Enabled = false;
            this.ExportResultsButton.Location = new System.Drawing.Point(491, 65);
            this.ExportResultsButton.Name = "ExportResultsButton";
            this.ExportResultsButton.Size = new System.Drawing.Size(187, 46);
            this.ExportResultsButton.TabIndex = 31;
            this.ExportResultsButton.Text = "Export Results to USBL system";
            this.ExportResultsButton.UseVisualStyleBackColor = false;
            this.ExportResultsButton.Click += new System.EventHandler(this.ExportResultsButton_Click);
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(191, 19);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(69, 31);
            this.label10.TabIndex = 22;
            this.label10.Text = "Pitch Correction";
            this.label10.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.label10.UseCompatibleTextRendering = true;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(115, 82);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(57, 13);
            this.label12.TabIndex = 20;
            this.label12.Text = "Calculated";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(67, 108);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(105, 13);
            this.label11.TabIndex = 21;
            this.label11.Text = "Calculated Accuracy";
            // 
            // Calc_Pitch
            // 
            this.Calc_Pitch.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
            this.Calc_Pitch.Location = new System.Drawing.Point(178, 79);
            this.Calc_Pitch.Name = "Calc_Pitch";
            this.Calc_Pitch.ReadOnly = true;
            this.Calc_Pitch.Size = new System.Drawing.Size(91, 20);
            this.Calc_Pitch.TabIndex = 23;
            this.Calc_Pitch.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Accuracy_Pitch
            // 
            this.Accuracy_Pitch.Location = new System.Drawing.Point(178, 105);
            this.Accuracy_Pitch.Name = "Accuracy_Pitch";
            this.Accuracy_Pitch.ReadOnly = true;
            this.Accuracy_Pitch.Size = new System.Drawing.Size(91, 20);
            this.Accuracy_Pitch.TabIndex = 24;
            this.Accuracy_Pitch.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(286, 19);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(69, 31);
            this.label9.TabIndex = 25;
            this.label9.Text = "Roll Correction";
            this.label9.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.label9.UseCompatibleTextRendering = true;
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(383, 19);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(69, 31);
            this.label8.TabIndex = 30;
            this.label8.Text = "Heading Correction";
            this.label8.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.label8.UseCompatibleTextRendering = true;
            // 
            // Calc_Roll
            // 
            this.Calc_Roll.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
            this.Calc_Roll.Location = new System.Drawing.Point(275, 79);
            this.Calc_Roll.Name = "Calc_Roll";
            this.Calc_Roll.ReadOnly = true;
            this.Calc_Roll.Size = new System.Drawing.Size(91, 20);
            this.Calc_Roll.TabIndex = 26;
            this.Calc_Roll.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Accuracy_Heading
            // 
            this.Accuracy_Heading.Location = new System.Drawing.Point(372, 105);
            this.Accuracy_Heading.Name = "Accuracy_Heading";
            this.Accuracy_Heading.ReadOnly = true;
            this.Accuracy_Heading.Size = new System.Drawing.Size(91, 20);
            this.Accuracy_Heading.TabIndex = 29;
            this.Accuracy_Heading.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Accuracy_Roll
            // 
            this.Accuracy_Roll.Location = new System.Drawing.Point(275, 105);
            this.Accuracy_Roll.Name = "Accuracy_Roll";
            this.Accuracy_Roll.ReadOnly = true;
            this.Accuracy_Roll.Size = new System.Drawing.Size(91, 20);
            this.Accuracy_Roll.TabIndex = 27;
            this.Accuracy_Roll.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Calc_Heading
            // 
            this.Calc_Heading.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
            this.Calc_Heading.Location = new System.Drawing.Point(372, 79);
            this.Calc_Heading.Name = "Calc_Heading";
            this.Calc_Heading.ReadOnly = true;
            this.Calc_Heading.Size = new System.Drawing.Size(91, 20);
            this.Calc_Heading.TabIndex = 28;
            this.Calc_Heading.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label29);
            this.groupBox1.Controls.Add(this.Before_ForwardOffset);
            this.groupBox1.Controls.Add(this.Before_StarboardOffset);
            this.groupBox1.Controls.Add(this.Before_SoundVelocity);
            this.groupBox1.Controls.Add(this.Before_Depth);
            this.groupBox1.Controls.Add(this.Before_Northings);
            this.groupBox1.Controls.Add(this.Before_Eastings);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.Accuracy_ForwardOffset);
            this.groupBox1.Controls.Add(this.Calc_ForwardOffset);
            this.groupBox1.Controls.Add(this.Accuracy_StarboardOffset);
            this.groupBox1.Controls.Add(this.Calc_StarboardOffset);
            this.groupBox1.Controls.Add(this.Accuracy_SoundVelocity);
            this.groupBox1.Controls.Add(this.Calc_SoundVelocity);
            this.groupBox1.Controls.Add(this.Accuracy_Depth);
            this.groupBox1.Controls.Add(this.Calc_Depth);
            this.groupBox1.Controls.Add(this.Accuracy_Northings);
            this.groupBox1.Controls.Add(this.Calc_Northings);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.Accuracy_Eastings);
            this.groupBox1.Controls.Add(this.Calc_Eastings);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.Calculated);
            this.groupBox1.Location = new System.Drawing.Point(12, 11);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(795, 148);
            this.groupBox1.TabIndex = 35;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Beacon Box In Results";
            // 
            // label29
            // 
            this.label29.AutoSize = true;
            this.label29.Location = new System.Drawing.Point(134, 61);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(38, 13);
            this.label29.TabIndex = 36;
            this.label29.Text = "Before";
            // 
            // Before_ForwardOffset
            // 
            this.Before_ForwardOffset.Location = new System.Drawing.Point(663, 58);
            this.Before_ForwardOffset.Name = "Before_ForwardOffset";
            this.Before_ForwardOffset.ReadOnly = true;
            this.Before_ForwardOffset.Size = new System.Drawing.Size(91, 20);
            this.Before_ForwardOffset.TabIndex = 25;
            this.Before_ForwardOffset.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Before_StarboardOffset
            // 
            this.Before_StarboardOffset.Location = new System.Drawing.Point(566, 58);
            this.Before_StarboardOffset.Name = "Before_StarboardOffset";
            this.Before_StarboardOffset.ReadOnly = true;
            this.Before_StarboardOffset.Size = new System.Drawing.Size(91, 20);
            this.Before_StarboardOffset.TabIndex = 24;
            this.Before_StarboardOffset.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Before_SoundVelocity
            // 
            this.Before_SoundVelocity.Location = new System.Drawing.Point(469, 58);
            this.Before_SoundVelocity.Name = "Before_SoundVelocity";
            this.Before_SoundVelocity.ReadOnly = true;
            this.Before_SoundVelocity.Size = new System.Drawing.Size(91, 20);
            this.Before_SoundVelocity.TabIndex = 23;
            this.Before_SoundVelocity.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Before_Depth
            // 
            this.Before_Depth.Location = new System.Drawing.Point(372, 58);
            this.Before_Depth.Name = "Before_Depth";
            this.Before_Depth.ReadOnly = true;
            this.Before_Depth.Size = new System.Drawing.Size(91, 20);
            this.Before_Depth.TabIndex = 22;
            this.Before_Depth.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Before_Northings
            // 
            this.Before_Northings.Location = new System.Drawing.Point(275, 58);
            this.Before_Northings.Name = "Before_Northings";
            this.Before_Northings.ReadOnly = true;
            this.Before_Northings.Size = new System.Drawing.Size(91, 20);
            this.Before_Northings.TabIndex = 21;
            this.Before_Northings.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Before_Eastings
            // 
            this.Before_Eastings.Location = new System.Drawing.Point(178, 58);
            this.Before_Eastings.Name = "Before_Eastings";
            this.Before_Eastings.ReadOnly = true;
            this.Before_Eastings.Size = new System.Drawing.Size(91, 20);
            this.Before_Eastings.TabIndex = 20;
            this.Before_Eastings.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(673, 15);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(69, 40);
            this.label7.TabIndex = 19;
            this.label7.Text = "Transceiver Forward Offset";
            this.label7.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.label7.UseCompatibleTextRendering = true;
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(576, 14);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(69, 41);
            this.label6.TabIndex = 18;
            this.label6.Text = "Transceiver Starboard Offset";
            this.label6.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.label6.UseCompatibleTextRendering = true;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(479, 14);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(69, 41);
            this.label5.TabIndex = 17;
            this.label5.Text = "Sound Velocity";
            this.label5.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.label5.UseCompatibleTextRendering = true;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(383, 14);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(69, 41);
            this.label4.TabIndex = 16;
            this.label4.Text = "Beacon Depth";
            this.label4.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.label4.UseCompatibleTextRendering = true;
            // 
            // Accuracy_ForwardOffset
            // 
            this.Accuracy_ForwardOffset.Location = new System.Drawing.Point(663, 110);
            this.Accuracy_ForwardOffset.Name = "Accuracy_ForwardOffset";
            this.Accuracy_ForwardOffset.ReadOnly = true;
            this.Accuracy_ForwardOffset.Size = new System.Drawing.Size(91, 20);
            this.Accuracy_ForwardOffset.TabIndex = 15;
            this.Accuracy_ForwardOffset.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Calc_ForwardOffset
            // 
            this.Calc_ForwardOffset.Location = new System.Drawing.Point(663, 84);
            this.Calc_ForwardOffset.Name = "Calc_ForwardOffset";
            this.Calc_ForwardOffset.ReadOnly = true;
            this.Calc_ForwardOffset.Size = new System.Drawing.Size(91, 20);
            this.Calc_ForwardOffset.TabIndex = 14;
            this.Calc_ForwardOffset.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Accuracy_StarboardOffset
            // 
            this.Accuracy_StarboardOffset.Location = new System.Drawing.Point(566, 110);
            this.Accuracy_StarboardOffset.Name = "Accuracy_StarboardOffset";
            this.Accuracy_StarboardOffset.ReadOnly = true;
            this.Accuracy_StarboardOffset.Size = new System.Drawing.Size(91, 20);
            this.Accuracy_StarboardOffset.TabIndex = 13;
            this.Accuracy_StarboardOffset.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Calc_StarboardOffset
            // 
            this.Calc_StarboardOffset.Location = new System.Drawing.Point(566, 84);
            this.Calc_StarboardOffset.Name = "Calc_StarboardOffset";
            this.Calc_StarboardOffset.ReadOnly = true;
            this.Calc_StarboardOffset.Size = new System.Drawing.Size(91, 20);
            this.Calc_StarboardOffset.TabIndex = 12;
            this.Calc_StarboardOffset.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Accuracy_SoundVelocity
            // 
            this.Accuracy_SoundVelocity.Location = new System.Drawing.Point(469, 110);
            this.Accuracy_SoundVelocity.Name = "Accuracy_SoundVelocity";
            this.Accuracy_SoundVelocity.ReadOnly = true;
            this.Accuracy_SoundVelocity.Size = new System.Drawing.Size(91, 20);
            this.Accuracy_SoundVelocity.TabIndex = 11;
            this.Accuracy_SoundVelocity.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Calc_SoundVelocity
            // 
            this.Calc_SoundVelocity.Location = new System.Drawing.Point(469, 84);
            this.Calc_SoundVelocity.Name = "Calc_SoundVelocity";
            this.Calc_SoundVelocity.ReadOnly = true;
            this.Calc_SoundVelocity.Size = new System.Drawing.Size(91, 20);
            this.Calc_SoundVelocity.TabIndex = 10;
            this.Calc_SoundVelocity.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Accuracy_Depth
            // 
            this.Accuracy_Depth.Location = new System.Drawing.Point(372, 110);
            this.Accuracy_Depth.Name = "Accuracy_Depth";
            this.Accuracy_Depth.ReadOnly = true;
            this.Accuracy_Depth.Size = new System.Drawing.Size(91, 20);
            this.Accuracy_Depth.TabIndex = 9;
            this.Accuracy_Depth.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Calc_Depth
            // 
            this.Calc_Depth.Location = new System.Drawing.Point(372, 84);
            this.Calc_Depth.Name = "Calc_Depth";
            this.Calc_Depth.ReadOnly = true;
            this.Calc_Depth.Size = new System.Drawing.Size(91, 20);
            this.Calc_Depth.TabIndex = 8;
            this.Calc_Depth.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Accuracy_Northings
            // 
            this.Accuracy_Northings.Location = new System.Drawing.Point(275, 110);
            this.Accuracy_Northings.Name = "Accuracy_Northings";
            this.Accuracy_Northings.ReadOnly = true;
            this.Accuracy_Northings.Size = new System.Drawing.Size(91, 20);
            this.Accuracy_Northings.TabIndex = 7;
            this.Accuracy_Northings.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Calc_Northings
            // 
            this.Calc_Northings.Location = new System.Drawing.Point(275, 84);
            this.Calc_Northings.Name = "Calc_Northings";
            this.Calc_Northings.ReadOnly = true;
            this.Calc_Northings.Size = new System.Drawing.Size(91, 20);
            this.Calc_Northings.TabIndex = 6;
            this.Calc_Northings.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(286, 14);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(69, 41);
            this.label3.TabIndex = 5;
            this.label3.Text = "Beacon Northings";
            this.label3.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.label3.UseCompatibleTextRendering = true;
            // 
            // Accuracy_Eastings
            // 
            this.Accuracy_Eastings.Location = new System.Drawing.Point(178, 110);
            this.Accuracy_Eastings.Name = "Accuracy_Eastings";
            this.Accuracy_Eastings.ReadOnly = true;
            this.Accuracy_Eastings.Size = new System.Drawing.Size(91, 20);
            this.Accuracy_Eastings.TabIndex = 4;
            this.Accuracy_Eastings.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Calc_Eastings
            // 
            this.Calc_Eastings.Location = new System.Drawing.Point(178, 84);
            this.Calc_Eastings.Name = "Calc_Eastings";
            this.Calc_Eastings.ReadOnly = true;
            this.Calc_Eastings.Size = new System.Drawing.Size(91, 20);
            this.Calc_Eastings.TabIndex = 3;
            this.Calc_Eastings.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(191, 14);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(69, 41);
            this.label2.TabIndex = 2;
            this.label2.Text = "Beacon Eastings";
            this.label2.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.label2.UseCompatibleTextRendering = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(67, 113);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(105, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Calculated Accuracy";
            // 
            // Calculated
            // 
            this.Calculated.AutoSize = true;
            this.Calculated.Location = new System.Drawing.Point(115, 87);
            this.Calculated.Name = "Calculated";
            this.Calculated.Size = new System.Drawing.Size(57, 13);
            this.Calculated.TabIndex = 0;
            this.Calculated.Text = "Calculated";
            // 
            // Results
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(823, 707);
            this.Controls.Add(this.tabControl1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximumSize = new System.Drawing.Size(831, 734);
            this.MinimumSize = new System.Drawing.Size(831, 726);
            this.Name = "Results";
            this.Text = "CASIUS Results";
            this.Load += new System.EventHandler(this.Results_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Results_FormClosing);
            this.tabControl1.ResumeLayout(false);
            this.Report.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        public void Results_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // User closing window.  Don't close - just make invisible.
            e.Cancel = true;
            this.Visible = false;
        }



        /// <summary>Callback for the Results.ExportResultsButton Button</summary>
        public void ExportResultsButton_Click(object sender, System.EventArgs e)
        {
            (m_pParent as MainForm).ExportResultsAndExit();
        }

        /// <summary>Creates the 2D tab with a vessel track scatter chart.</summary>
        /// <param name="data">Data to add to the chart.</param>
        public void AddVesselTrackData(DataSet data)
        {
            NavTabPage tab = null;
            Chart2DTabPage chart = m_Chart2DVesselTrack;
            foreach(NavTabPage tabPage in tabControl1.TabPages)
            {
                if(tabPage.Name == "Vessel")
                {
                    tab = tabPage;
                    break;
                }
            }
            if(tab == null)
            {
                tab = new NavTabPage();
                tab.Name = "Vessel";
                tab.Text = "Vessel Track";
                tabControl1.Controls.Add(tab);
                chart = new Chart2DTabPage();
                m_Chart2DVesselTrack = chart;
                chart.Dock = System.Windows.Forms.DockStyle.Fill;
                tab.Controls.Add(chart);
                chart.CreateHeading("Vessel Track");
            }

            if (chart != null)
            {
                m_vessel_limits.E.Check(data.pos_E_limits);
                m_vessel_limits.N.Check(data.pos_N_limits);

                OrderedArrayList positions = data.GetPositionData();
                Nevron.Chart.NPointSeries pointSeries = chart.CreatePointSeries(data.SeriesName, data.SeriesColour);
                if (pointSeries == null)
                {
                    return;
                }

                data.VesselTrackSeries = pointSeries;

                foreach (GeneralPositionRecord p in positions)
                {
                    pointSeries.AddDataPoint(new Nevron.Chart.NDataPoint(p.E, p.N));
                }

                int nDivs = 10;
                if (positions.Count > 0)
                {
                    double Min, MinY, Span, DivSize;
                    AutoScaleXY(m_vessel_limits, nDivs, 1d / 1000d, out Min, out MinY, out Span, out DivSize);
                    chart.SetupAxis(Nevron.Chart.StandardAxis.PrimaryX,   Min,  Span, nDivs);
                    chart.SetupAxis(Nevron.Chart.StandardAxis.PrimaryY, MinY, Span, nDivs);
                }
                else
                {
                    chart.SetupAxis(Nevron.Chart.StandardAxis.PrimaryX, -.001, 0.002, 5);
                    chart.SetupAxis(Nevron.Chart.StandardAxis.PrimaryY, -.001, 0.002, 5);
                }
                chart.Refresh();
            }
            tabControl1.SelectedTab = tab;
        }

        public void UpdateVesselTrackSeriesVisibility(object oPointSeries, bool bVisibility)
        {
            if (oPointSeries == null)
            {
                return;
            }
            if (m_Chart2DVesselTrack == null)
            {
                return;
            }
            m_Chart2DVesselTrack.SetPointSeriesVisibility(oPointSeries, bVisibility);
        }
        public bool GetBitmapVesselTrack(System.IO.Stream stream, int width, int height, float dpi)
        {
            return GetBitmapOfChart(m_Chart2DVesselTrack, stream, width, height, dpi);
        }
        public bool GetBitmap2DBefore(System.IO.Stream stream, int width, int height, float dpi)
        {
            return GetBitmapOfChart(m_Chart2DBefore, stream, width, height, dpi);
        }
        public bool GetBitmap2DAfter(System.IO.Stream stream, int width, int height, float dpi)
        {
            return GetBitmapOfChart(m_Chart2DAfter, stream, width, height, dpi);
        }
        public bool GetBitmap3DBefore(System.IO.Stream stream, int width, int height, float dpi)
        {
            return GetBitmapOfChart(m_Chart3DBefore, stream, width, height, dpi);
        }
        public bool GetBitmap3DAfter(System.IO.Stream stream, int width, int height, float dpi)
        {
            return GetBitmapOfChart(m_Chart3DAfter, stream, width, height, dpi);
        }
        public bool GetBitmapOfChart(Chart2DTabPage ChartTabPage, System.IO.Stream stream, int width, int height, float dpi)
        {
            bool bRetVal = false;
            if (ChartTabPage != null)
            {
                ChartTabPage.GetBitmapOfChart(stream, width, height, dpi);
                bRetVal = true;
            }
            return bRetVal;
        }

        public void UpdateSeriesName(DataSet DataSet, string NewText)
        {
            if (DataSet.VesselTrackSeries != null)
            {
                (DataSet.VesselTrackSeries as Nevron.Chart.NPointSeries).Name = NewText;
                
                if(m_Chart2DVesselTrack != null)
                {
                   m_Chart2DVesselTrack.Refresh();
                }
            }
            if (DataSet.Before2DSeries != null)
            {
                (DataSet.Before2DSeries as Nevron.Chart.NPointSeries).Name = NewText;
                
                if(m_Chart2DBefore != null)
                {
                    m_Chart2DBefore.Refresh();
                }
            }
            if (DataSet.After2DSeries != null)
            {
                (DataSet.After2DSeries as Nevron.Chart.NPointSeries).Name = NewText;

                if(m_Chart2DAfter != null)
                {
                    m_Chart2DAfter.Refresh();
                }
            }
        }


        public void Add2DScatterBefore(System.Collections.ArrayList data, BoxIn BoxInMaths)
        {
            NavTabPage tab = null;
            Chart2DTabPage chart = m_Chart2DBefore;
            foreach (NavTabPage tabPage in tabControl1.TabPages)
            {
                if (tabPage.Name == "2DBefore")
                {
                    tab = tabPage;
                    break;
                }
            }
            if (tab == null)
            {
                tab = new NavTabPage();
                tab.Name = "2DBefore";
                tab.Text = "2D Before";
                tabControl1.Controls.Add(tab);
                m_Chart2DBefore = new Chart2DTabPage();
                chart = m_Chart2DBefore;
                chart.Dock = System.Windows.Forms.DockStyle.Fill;
                tab.Controls.Add(chart);
                chart.CreateHeading("2D Scatter - Before CASIUS");
            }

            if (chart != null)
            {
                chart.ClearChart();
                m_LimitsBefore.Reset();
                

                int nBack = BoxInMaths.RowCount;
                CenterSpace.NMath.Core.DoubleMatrix backplot = BoxInMaths.BackPlotENBefore;
                System.Collections.ArrayList pTime = BoxInMaths.Time;

                foreach (DataSet dat in data)
                {
                    System.DateTime start = dat.fileinfo.StartTime;
                    System.DateTime end = dat.fileinfo.EndTime;

                    Nevron.Chart.NPointSeries pointSeries = null;

                    for (int i = 0; i < nBack; i++)
                    {
                        if (System.DateTime.Compare(((System.DateTime)pTime[i]), start) >= 0 && System.DateTime.Compare(((System.DateTime)pTime[i]), end) <= 0)
                        {
                            if (pointSeries == null)
                            {
                                pointSeries = chart.CreatePointSeries(dat.SeriesName, dat.SeriesColour);

                                if (pointSeries == null)
                                {
                                    return;
                                }

                                dat.Before2DSeries = pointSeries;
                            }
                            double E = backplot[i, 0];
                            double N = backplot[i, 1];
                            this.m_LimitsBefore.E.Check(E);
                            this.m_LimitsBefore.N.Check(N);

                            pointSeries.AddDataPoint(new Nevron.Chart.NDataPoint(backplot[i, 0], backplot[i, 1]));
                        }
                    }
                }
                

                chart.AddCircle("1 Drms", Nevron.GraphicsCore.LinePattern.Dot, BoxInMaths.ScatterStatisticsBefore(63.2), BoxInMaths.ObsResult.BeaconEasting, BoxInMaths.ObsResult.BeaconNorthing);
                chart.AddCircle("2 Drms", Nevron.GraphicsCore.LinePattern.Dash, BoxInMaths.ScatterStatisticsBefore(98.2), BoxInMaths.ObsResult.BeaconEasting, BoxInMaths.ObsResult.BeaconNorthing);

                double DefaultSpanE = 10 * System.Math.Ceiling(System.Math.Abs(BoxInMaths.ObsResult.BeaconDepth) / 200);
                int DefaultDivs = 10;
                if (m_LimitsBefore.E.Min > m_LimitsBefore.E.Max || m_LimitsBefore.N.Min > m_LimitsBefore.N.Max)
                {
                    System.Windows.Forms.MessageBox.Show("No data to plot");
                    m_Chart2DBefore = null;
                    tab.Controls.Remove(chart);
                    tabControl1.Controls.Remove(tab);
                    chart.Dispose();
                    tab.Dispose();
                    tab = null;
                }
                else
                {
                    double MinE, MinN, Span, DivSize;
                    AutoScaleXY(m_LimitsBefore, DefaultDivs, DefaultSpanE, out MinE, out MinN, out Span, out DivSize);
                    chart.SetupAxis(Nevron.Chart.StandardAxis.PrimaryX, MinE, Span, DefaultDivs);
                    chart.SetupAxis(Nevron.Chart.StandardAxis.PrimaryY, MinN, Span, DefaultDivs);
                    chart.Refresh();
                }
            }

            if (tab != null)
            {
                tabControl1.SelectedTab = tab;
            }
        }
        public void Add2DScatterAfter(System.Collections.ArrayList Data, BoxIn BoxInMaths)
        {
            NavTabPage tab = null;
            Chart2DTabPage chart = m_Chart2DAfter;
            foreach (NavTabPage tabPage in tabControl1.TabPages)
            {
                if (tabPage.Name == "2DAfter")
                {
                    tab = tabPage;
                    break;
                }
            }
            if (tab == null)
            {
                tab = new NavTabPage();
                tab.Name = "2DAfter";
                tab.Text = "2D After";
                tabControl1.Controls.Add(tab);
                m_Chart2DAfter = new Chart2DTabPage();
                chart = m_Chart2DAfter;
                chart.Dock = System.Windows.Forms.DockStyle.Fill;
                tab.Controls.Add(chart);
                chart.CreateHeading("2D Scatter - After CASIUS");
            }

            if (chart != null)
            {
                chart.ClearChart();
                m_LimitsAfter.Reset();
                int nBack = BoxInMaths.RowCount;
                CenterSpace.NMath.Core.DoubleMatrix backplot = BoxInMaths.BackPlotENAfter;
                System.Collections.ArrayList pTime = BoxInMaths.Time;

                foreach (DataSet dat in Data)
                {
                    System.DateTime start = dat.fileinfo.StartTime;
                    System.DateTime end = dat.fileinfo.EndTime;

                    Nevron.Chart.NPointSeries pointSeries = null;

                    for (int i = 0; i < nBack; i++)
                    {
                        if (System.DateTime.Compare(((System.DateTime)pTime[i]), start) >= 0 && System.DateTime.Compare(((System.DateTime)pTime[i]), end) <= 0)
                        {
                            if (pointSeries == null)
                            {
                                pointSeries = chart.CreatePointSeries(dat.SeriesName, dat.SeriesColour);

                                if (pointSeries == null)
                                {
                                    return;
                                }

                                dat.After2DSeries = pointSeries;
                            }
                            double E = backplot[i, 0];
                            double N = backplot[i, 1];
                            this.m_LimitsAfter.E.Check(E);
                            this.m_LimitsAfter.N.Check(N);

                            pointSeries.AddDataPoint(new Nevron.Chart.NDataPoint(backplot[i, 0], backplot[i, 1]));
                        }
                    }
                }
                chart.AddCircle("1 Drms", Nevron.GraphicsCore.LinePattern.Dot, BoxInMaths.ScatterStatisticsAfter(63.2), BoxInMaths.ObsResult.BeaconEasting, BoxInMaths.ObsResult.BeaconNorthing);
                chart.AddCircle("2 Drms", Nevron.GraphicsCore.LinePattern.Dash, BoxInMaths.ScatterStatisticsAfter(98.2), BoxInMaths.ObsResult.BeaconEasting, BoxInMaths.ObsResult.BeaconNorthing);



                MinMaxEN Limits = new MinMaxEN();
                Limits.Check(m_LimitsAfter);
                Limits.Check(m_LimitsBefore);
                int DefaultDivs = 10;

                if (m_LimitsBefore.E.Min > m_LimitsBefore.E.Max || m_LimitsBefore.N.Min > m_LimitsBefore.N.Max)
                {
                    System.Windows.Forms.MessageBox.Show("No data to plot");
                    m_Chart2DAfter = null;
                    tab.Controls.Remove(chart);
                    tabControl1.Controls.Remove(tab);
                    chart.Dispose();
                    tab.Dispose();
                    tab = null;
                }
                else
                {
                    double MinE, MinN, Span, DivSize;
                    AutoScaleXY(Limits, DefaultDivs, 1d / 1000d, out MinE, out MinN, out Span, out DivSize);

                    chart.SetupAxis(Nevron.Chart.StandardAxis.PrimaryX, MinE, Span, DefaultDivs);
                    chart.SetupAxis(Nevron.Chart.StandardAxis.PrimaryY, MinN, Span, DefaultDivs);
                    chart.AddBeaconPosition(BoxInMaths.ObsResult.BeaconEasting, BoxInMaths.ObsResult.BeaconNorthing);

                    if(m_Chart2DBefore != null)
                    {
                        m_Chart2DBefore.AddBeaconPosition(BoxInMaths.ObsResult.BeaconEasting, BoxInMaths.ObsResult.BeaconNorthing);
                        m_Chart2DBefore.SetupAxis(Nevron.Chart.StandardAxis.PrimaryX, MinE, Span, DefaultDivs);
                        m_Chart2DBefore.SetupAxis(Nevron.Chart.StandardAxis.PrimaryY, MinN, Span, DefaultDivs);
                        m_Chart2DBefore.Refresh();
                    }

                    if(m_Chart2DVesselTrack != null)
                    {
                        m_Chart2DVesselTrack.AddBeaconPosition(BoxInMaths.ObsResult.BeaconEasting, BoxInMaths.ObsResult.BeaconNorthing);
                        m_Chart2DVesselTrack.Refresh();
                    }
                    chart.Refresh();
                }
            }

            if (tab != null)
            {
                tabControl1.SelectedTab = tab;
            }
        }

        public void Add3DHistogramBefore(BoxIn BoxInMaths)
        {
            NavTabPage tab = null;
            Chart2DTabPage chart = m_Chart3DBefore;
            foreach (NavTabPage tabPage in tabControl1.TabPages)
            {
                if (tabPage.Name == "3DBefore")
                {
                    tab = tabPage;
                    break;
                }
            }
            if (tab == null)
            {
                tab = new NavTabPage();
                tab.Name = "3DBefore";
                tab.Text = "3D Before";
                tabControl1.Controls.Add(tab);
                m_Chart3DBefore = new Chart2DTabPage(true);
                chart = m_Chart3DBefore;
                chart.Dock = System.Windows.Forms.DockStyle.Fill;
                tab.Controls.Add(chart);
                chart.CreateHeading("3D Histogram - Before CASIUS");
            }
            if (chart != null)
            {
                chart.ClearChart();
                int nBack = BoxInMaths.RowCount;
                CenterSpace.NMath.Core.DoubleMatrix backplot = BoxInMaths.BackPlotENBefore;
                
                
                
                double Min, MinN, Span, DivSize;

                MinMaxEN Limits = new MinMaxEN();
                Limits.Check(m_LimitsAfter);
                Limits.Check(m_LimitsBefore);
                double d1sig = BoxInMaths.ScatterStatisticsBefore(90);
                if (BoxInMaths.HaveAttitudeResults())
                {
                    d1sig = System.Math.Max(BoxInMaths.ScatterStatisticsAfter(90), d1sig);
                }
                d1sig *= 3;
                double DefaultSpanE = 10 * System.Math.Ceiling(System.Math.Abs(BoxInMaths.ObsResult.BeaconDepth)/200);

                Limits.Reset();
                Limits.E.Check(BoxInMaths.ObsResult.BeaconEasting - DefaultSpanE / 2);
                Limits.E.Check(BoxInMaths.ObsResult.BeaconEasting + DefaultSpanE / 2);
                Limits.N.Check(BoxInMaths.ObsResult.BeaconNorthing - DefaultSpanE / 2);
                Limits.N.Check(BoxInMaths.ObsResult.BeaconNorthing + DefaultSpanE / 2);

                AutoScaleXY(Limits, 10, 1d / 1000d, out Min, out MinN, out Span, out DivSize);

                int DefaultDivs = 30;

                double size = Span / DefaultDivs;
                int nDivs = (int)System.Math.Round(Span / DivSize);  //How many axis divisions

                CenterSpace.NMath.Core.DoubleMatrix Hist = new CenterSpace.NMath.Core.DoubleMatrix(DefaultDivs, DefaultDivs, 0.1);
                Nevron.Chart.NGridSurfaceSeries series = chart.Create3DSurface("3DBefore", DefaultDivs);

                if (series == null)
                {
                    return;
                }

                chart.SetupHistogramAxis(Nevron.Chart.StandardAxis.PrimaryX,  DefaultDivs,  (DefaultDivs - 1) / (double)nDivs,  DivSize * nDivs / (DefaultDivs - 1), Min);
                chart.SetupHistogramAxis(Nevron.Chart.StandardAxis.Depth, DefaultDivs, (DefaultDivs - 1) / (double)nDivs, DivSize * nDivs / (DefaultDivs - 1),  MinN);

                //For each point
                for (int i = 0; i < nBack; i++)
                {
                    double E = backplot[i, 0];
                    double N = backplot[i, 1];

                    int n1 = (int)System.Math.Floor((E - Min) / size);
                    int n2 = (int)System.Math.Floor((N - MinN) / size);

                    if (n1 >= 0 && n2 >= 0 && n1 < DefaultDivs && n2 < DefaultDivs)
                    {
                        Hist[n1, n2] = Hist[n1, n2] + 1;
                    }

                }

                double fact = 100.0 / nBack;
                double maxHist = 0;
                for (int i = 0; i < DefaultDivs; i++)
                {
                    for (int j = 0; j < DefaultDivs; j++)
                    {
                        series.Data.SetValue(i, j, (Hist[i, j] * fact));
                        maxHist = System.Math.Max(maxHist, Hist[i, j] * fact);
                    }
                }


                int nDivs3 = 12;
                double SpanZ, DivSizeZ;
                AutoScaleZ(maxHist, nDivs3, 1d / 1000d, out SpanZ, out DivSizeZ);

                chart.SetupAxis(Nevron.Chart.StandardAxis.PrimaryY, 0, SpanZ, nDivs3);

                chart.SetupSurfacePalette(SpanZ, DivSizeZ);
                string units;
                if (BoxInMaths.settings.SoundVelocityEstimate < 2000)
                {   //Sound velocity of 2000 estimated as a good boundary for units, could possibly be improved
                    units = "m";
                }
                else
                {
                    units = "ft";
                }
                chart.SetAxisLabel(Nevron.Chart.StandardAxis.PrimaryY, "Fix Density\n(%\u00A0Fixes\u00A0in\u00A0" + size.ToString("G2") + units + "\u00A0Box)");

                chart.Refresh();
            }

            tabControl1.SelectedTab = tab;
        }
        public void Add3DHistogramAfter(BoxIn BoxInMaths)
        {
            NavTabPage tab = null;
            Chart2DTabPage chart = m_Chart3DAfter;
            foreach (NavTabPage tabPage in tabControl1.TabPages)
            {
                if (tabPage.Name == "3DAfter")
                {
                    tab = tabPage;
                    break;
                }
            }
            if (tab == null)
            {
                tab = new NavTabPage();
                tab.Name = "3DAfter";
                tab.Text = "3D After";
                tabControl1.Controls.Add(tab);
                m_Chart3DAfter = new Chart2DTabPage(true);
                chart = m_Chart3DAfter;
                chart.Dock = System.Windows.Forms.DockStyle.Fill;
                tab.Controls.Add(chart);
                chart.CreateHeading("3D Histogram - After CASIUS");
            }
            if (chart != null)
            {
                chart.ClearChart();
                int nBack = BoxInMaths.RowCount;
                CenterSpace.NMath.Core.DoubleMatrix backplot = BoxInMaths.BackPlotENAfter;



                double Min, MinN, Span, DivSize;

                MinMaxEN Limits = new MinMaxEN();
                Limits.Check(m_LimitsAfter);
                Limits.Check(m_LimitsBefore);
                double DefaultSpanE = 10d * System.Math.Ceiling(System.Math.Abs(BoxInMaths.ObsResult.BeaconDepth) / 200d);

                Limits.Reset();
                Limits.E.Check(BoxInMaths.ObsResult.BeaconEasting  - DefaultSpanE / 2d);
                Limits.E.Check(BoxInMaths.ObsResult.BeaconEasting  + DefaultSpanE / 2d);
                Limits.N.Check(BoxInMaths.ObsResult.BeaconNorthing - DefaultSpanE / 2d);
                Limits.N.Check(BoxInMaths.ObsResult.BeaconNorthing + DefaultSpanE / 2d);

                AutoScaleXY(Limits, 10, 1d/1000d, out Min, out MinN, out Span, out DivSize);

                int DefaultDivs = 30;

                double size = Span / DefaultDivs;
                int nDivs = (int)System.Math.Round(Span / DivSize);  //How many axis divisions

                CenterSpace.NMath.Core.DoubleMatrix Hist = new CenterSpace.NMath.Core.DoubleMatrix(DefaultDivs, DefaultDivs, 0.1);
                Nevron.Chart.NGridSurfaceSeries series = chart.Create3DSurface("3DAfter", DefaultDivs);

                if (series == null)
                {
                    return;
                }

                chart.SetupHistogramAxis(Nevron.Chart.StandardAxis.PrimaryX,  DefaultDivs,  (DefaultDivs - 1) / (double)nDivs,  DivSize * nDivs / (DefaultDivs - 1), Min);
                chart.SetupHistogramAxis(Nevron.Chart.StandardAxis.Depth, DefaultDivs, (DefaultDivs - 1) / (double)nDivs, DivSize * nDivs / (DefaultDivs - 1),  MinN);

                series.Data.SetGridSize(DefaultDivs, DefaultDivs);

                //For each point
                for (int i = 0; i < nBack; i++)
                {
                    double E = backplot[i, 0];
                    double N = backplot[i, 1];

                    int n1 = (int)System.Math.Floor((E - Min) / size);
                    int n2 = (int)System.Math.Floor((N - MinN) / size);

                    if (n1 >= 0 && n2 >= 0 && n1 < DefaultDivs && n2 < DefaultDivs)
                    {
                        Hist[n1, n2] = Hist[n1, n2] + 1;
                    }

                }

                double fact = 100d / nBack;
                double maxHist = 0;
                for (int i = 0; i < DefaultDivs; i++)
                {
                    for (int j = 0; j < DefaultDivs; j++)
                    {
                        series.Data.SetValue(i, j, (Hist[i, j] * fact));
                        maxHist = System.Math.Max(maxHist, Hist[i, j] * fact);
                    }
                }




                int nDivs3 = 12;
                double SpanZ, DivSizeZ;
                this.AutoScaleZ(maxHist, nDivs3, 1d / 1000d, out SpanZ, out DivSizeZ);

                chart.SetupAxis(Nevron.Chart.StandardAxis.PrimaryY, 0, SpanZ, nDivs3);

                chart.SetupSurfacePalette(SpanZ, DivSizeZ);

                //Axis labels
                string units;
                if (BoxInMaths.settings.SoundVelocityEstimate < 2000)
                {   //Sound velocity of 2000 estimated as a good boundary for units, could possibly be improved
                    units = "m";
                }
                else
                {
                    units = "ft";
                }
                chart.SetAxisLabel(Nevron.Chart.StandardAxis.PrimaryY, "Fix Density\n(%\u00A0Fixes\u00A0in\u00A0" + size.ToString("G2") + units + "\u00A0Box)");

                chart.Refresh();
            }

            tabControl1.SelectedTab = tab;
        }

        public void AddReport(BoxIn BoxInMaths)
        {
            NavTabPage tab = null;
            bool bFound=false;
            foreach (NavTabPage tabPage in tabControl1.TabPages)
            {
                if (tabPage.Name == "Report")
                {
                    bFound = true;
                    tab = tabPage;
                    break;
                }
            }
            if (ReportTab != null && !bFound)
            {
                tabControl1.Controls.Add(ReportTab);
                tab = ReportTab;
            }

            if (tab != null)
            {
                string units = "";
                string velunits = "";
                if (BoxInMaths.settings.SoundVelocityEstimate < 2000)
                {   //Sound velocity of 2000 estimated as a good boundary for units, could possibly be improved
                    units = "m";
                    velunits="m/s";   //metres per second
                }
                else
                {
                    units = "ft";
                    velunits = "ft/s"; //feet per second
                }



                tabControl1.SelectedTab = tab;

                Before_Eastings.Text = BoxInMaths.settings.BeaconEastings.ToString("F1") + units;
                Before_Northings.Text = BoxInMaths.settings.BeaconNorthings.ToString("F1") + units;
                Before_Depth.Text = BoxInMaths.settings.BeaconDepth.ToString("F1") + units;
                Before_SoundVelocity.Text = BoxInMaths.settings.SoundVelocityEstimate.ToString("F1") + velunits;
                Before_StarboardOffset.Text = BoxInMaths.settings.TransceiverStarboardOffset.ToString("F2") + units;
                Before_ForwardOffset.Text = BoxInMaths.settings.TransceiverForwardOffset.ToString("F2") + units;

                Calc_Eastings.Text = BoxInMaths.ObsResult.BeaconEasting.ToString("F1") + units;
                Calc_Northings.Text = BoxInMaths.ObsResult.BeaconNorthing.ToString("F1") + units;
                Calc_Depth.Text = BoxInMaths.ObsResult.BeaconDepth.ToString("F1") + units;
                Calc_SoundVelocity.Text = BoxInMaths.ObsResult.SoundVelocity.ToString("F1") + velunits;
                Calc_StarboardOffset.Text = BoxInMaths.TransceiverStarboardOffset.ToString("F2") + units;
                Calc_ForwardOffset.Text = BoxInMaths.TransceiverForwardOffset.ToString("F2") + units;

                Accuracy_Eastings.Text = BoxInMaths.ObsError.BeaconEasting.ToString("F2") + units;
                Accuracy_Northings.Text = BoxInMaths.ObsError.BeaconNorthing.ToString("F2") + units;
                Accuracy_Depth.Text = BoxInMaths.ObsError.BeaconDepth.ToString("F2") + units;
                Accuracy_SoundVelocity.Text = BoxInMaths.ObsError.SoundVelocity.ToString("F2") + velunits;
                Accuracy_ForwardOffset.Text = BoxInMaths.ObsError.TransceiverForwardOfAntenna.ToString("F2") + units;
                Accuracy_StarboardOffset.Text = BoxInMaths.ObsError.TransceiverStarboardOfAntenna.ToString("F2") + units;

                if (BoxInMaths.HaveAttitudeResults())
                {
                    Before_Pitch.Text = BoxInMaths.settings.TransceiverToShipPitchCorrection.ToString("F2") + "°";
                    Before_Roll.Text = BoxInMaths.settings.TransceiverToShipRollCorrection.ToString("F2") + "°";
                    Before_Heading.Text = BoxInMaths.settings.TransceiverToShipHeadingCorrection.ToString("F2") + "°";

                    Calc_Pitch.Text = BoxInMaths.AtObsResult.Pitch.ToString("F2") + "°";
                    Calc_Roll.Text = BoxInMaths.AtObsResult.Roll.ToString("F2") + "°";
                    Calc_Heading.Text = BoxInMaths.AtObsResult.Heading.ToString("F2") + "°";

                    Accuracy_Pitch.Text = BoxInMaths.AtObsError.Pitch.ToString("F2") + "°";
                    Accuracy_Roll.Text = BoxInMaths.AtObsError.Roll.ToString("F2") + "°";
                    Accuracy_Heading.Text = BoxInMaths.AtObsError.Heading.ToString("F2") + "°";

                    if (this.m_bCanEnableResultsButton == true)
                    {
                        ExportResultsButton.Enabled = true;
                    }
                    
                    
                }
                else
                {
                    Calc_Pitch.Text = "";
                    Calc_Roll.Text = "";
                    Calc_Heading.Text = "";

                    Accuracy_Pitch.Text = "";
                    Accuracy_Roll.Text = "";
                    Accuracy_Heading.Text = "";

                    ExportResultsButton.Enabled = false;
                }
                

                Before_1Sigma.Text = BoxInMaths.ScatterStatisticsBefore(39.35).ToString("F1") + units;
                Before_CEP.Text = BoxInMaths.ScatterStatisticsBefore(50).ToString("F1") + units;
                Before_1Drms.Text = BoxInMaths.ScatterStatisticsBefore(63.2).ToString("F1") + units;
                Before_2Sigma.Text = BoxInMaths.ScatterStatisticsBefore(86.5).ToString("F1") + units;
                Before_2Drms.Text = BoxInMaths.ScatterStatisticsBefore(98.2).ToString("F1") + units;
                double Depth = System.Math.Abs(BoxInMaths.ObsResult.BeaconDepth);
                Before_1Sigma_p.Text = (BoxInMaths.ScatterStatisticsBefore(39.35) * 100 / Depth).ToString("F2");
                Before_CEP_p.Text = (BoxInMaths.ScatterStatisticsBefore(50) * 100 / Depth).ToString("F2");
                Before_1Drms_p.Text = (BoxInMaths.ScatterStatisticsBefore(63.2) * 100 / Depth).ToString("F2");
                Before_2Sigma_p.Text = (BoxInMaths.ScatterStatisticsBefore(86.5) * 100 / Depth).ToString("F2");
                Before_2Drms_p.Text = (BoxInMaths.ScatterStatisticsBefore(98.2) * 100 / Depth).ToString("F2");

                if (BoxInMaths.HaveAttitudeResults())
                {
                    After_1Sigma.Text = BoxInMaths.ScatterStatisticsAfter(39.35).ToString("F1") + units;
                    After_CEP.Text = BoxInMaths.ScatterStatisticsAfter(50).ToString("F1") + units;
                    After_1Drms.Text = BoxInMaths.ScatterStatisticsAfter(63.2).ToString("F1") + units;
                    After_2Sigma.Text = BoxInMaths.ScatterStatisticsAfter(86.5).ToString("F1") + units;
                    After_2Drms.Text = BoxInMaths.ScatterStatisticsAfter(98.2).ToString("F1") + units;

                    After_1Sigma_p.Text = (BoxInMaths.ScatterStatisticsAfter(39.35) * 100 / Depth).ToString("F2");
                    After_CEP_p.Text = (BoxInMaths.ScatterStatisticsAfter(50) * 100 / Depth).ToString("F2");
                    After_1Drms_p.Text = (BoxInMaths.ScatterStatisticsAfter(63.2) * 100 / Depth).ToString("F2");
                    After_2Sigma_p.Text = (BoxInMaths.ScatterStatisticsAfter(86.5) * 100 / Depth).ToString("F2");
                    After_2Drms_p.Text = (BoxInMaths.ScatterStatisticsAfter(98.2) * 100 / Depth).ToString("F2");
                }
                else
                {
                    After_1Sigma.Text = "";
                    After_CEP.Text = "";
                    After_1Drms.Text = "";
                    After_2Sigma.Text = "";
                    After_2Drms.Text = "";
                    After_1Sigma_p.Text = "";
                    After_CEP_p.Text = "";
                    After_1Drms_p.Text = "";
                    After_2Sigma_p.Text = "";
                    After_2Drms_p.Text = "";
                }
                

                BoxIn_Iterations.Text = BoxInMaths.BoxInIterations.ToString("D");
                BoxIn_Fixes.Text = BoxInMaths.BoxInFixes.ToString("D");
                BoxIn_Residuals.Text = BoxInMaths.BoxInResidual.ToString("F2");
                if (BoxInMaths.HaveAttitudeResults())
                {
                    Attitude_Iterations.Text = BoxInMaths.AttitudeIterations.ToString("D");
                    Attitude_Fixes.Text = BoxInMaths.AttitudeFixes.ToString("D");
                    Attitude_DepthAided.Text = BoxInMaths.AttitudeDepthAided.ToString("D");
                    Attitude_Residuals.Text = BoxInMaths.AttitudeResidual.ToString("F2");
                }
                else
                {
                    Attitude_Iterations.Text = "";
                    Attitude_Fixes.Text = "";
                    Attitude_DepthAided.Text = "";
                    Attitude_Residuals.Text = "";
                }
            }
        }




        //Helper maths for calculating axes spacing
        private void AutoScaleZ(double dMaxZ, int nDivs, double dMinSpan, out double dSpan, out double dDivSize2)
        {
            int nX;
            double dDivLog;

            AutoScaleMaths(dMaxZ, nDivs, out dDivSize2, out nX, out dDivLog);

            //adjust out ~nDivs divisions to contain everything - no rounding down allowed 
            double dMax2 = System.Math.Ceiling(dMaxZ / dDivSize2) * dDivSize2;

            //Guarantee enough circles at least!
            double dMarginMinSpan = dDivSize2 * nDivs;
            if (dMaxZ > dMarginMinSpan)
            {
                if (nX == 2)
                {
                    nX = 5;
                }
                else
                {
                    nX *= 2;
                }
                dDivSize2 = (double)(nX) * System.Math.Pow(10, System.Math.Floor(dDivLog));
                dMax2 = System.Math.Ceiling(dMaxZ / dDivSize2) * dDivSize2;
            }

            dSpan = System.Math.Max(dMax2, dMinSpan);
        }
        
        private void AutoScaleXY(MinMaxEN Limits, int nDivs, double dMinSpan, out double dMinX2, out double dMinY2, out double dSpan, out double dDivSize2)
        {
            double dMinX = Limits.E.Min;
            double dMaxX = Limits.E.Max;
            double dMinY = Limits.N.Min;
            double dMaxY = Limits.N.Max;


            double dOriginalSpanX = System.Math.Max(dMaxX - dMinX, 1);
            double dOriginalSpanY = System.Math.Max(dMaxY - dMinY, 1);


            double dDiffMax = System.Math.Max(dOriginalSpanX, dOriginalSpanY);

            int nX;
            double dDivLog;

            AutoScaleMaths(dDiffMax, nDivs, out dDivSize2, out nX, out dDivLog);

            //adjust out ~nDivs divisions to contain everything - no rounding down allowed 
            dMinX2 = System.Math.Floor(dMinX / dDivSize2) * dDivSize2;
            double dMaxX2 = System.Math.Ceiling(dMaxX / dDivSize2) * dDivSize2;
            dMinY2 = System.Math.Floor(dMinY / dDivSize2) * dDivSize2;
            double dMaxY2 = System.Math.Ceiling(dMaxY / dDivSize2) * dDivSize2;

            //Guarantee enough circles at least!
            double dMarginMinSpan = dDivSize2 * nDivs;
            if (dMaxX2 - dMinX2 > dMarginMinSpan || dMaxY2 - dMinY2 > dMarginMinSpan)
            {
                if (nX == 2)
                {
                    nX = 5; 
                }
                else
                {
                    nX *= 2;
                }
                dDivSize2 = (double)(nX) * System.Math.Pow(10, System.Math.Floor(dDivLog));
                dMinX2 = System.Math.Floor(dMinX / dDivSize2) * dDivSize2;
                dMaxX2 = System.Math.Ceiling(dMaxX / dDivSize2) * dDivSize2;
                dMinY2 = System.Math.Floor(dMinY / dDivSize2) * dDivSize2;
                dMaxY2 = System.Math.Ceiling(dMaxY / dDivSize2) * dDivSize2;
            }

            double dSpanX = dMaxX2 - dMinX2;
            double dSpanY = dMaxY2 - dMinY2;
            dSpan = System.Math.Max(dSpanX, dSpanY);
            dSpan = System.Math.Max(dSpan, dMinSpan);

            //Adjust so no columns squooshed up at sides
            if (dSpanX < dSpan)
            {
                dMinX2 -= dDivSize2 * System.Math.Floor((dSpan - dSpanX) / dDivSize2 / 2);
            }

            if (dSpanY < dSpan)
            {
                dMinY2 -= dDivSize2 * System.Math.Floor((dSpan - dSpanY) / dDivSize2 / 2);
            }
        }

        private void AutoScaleMaths(double dDiffMax, double nDivs, out double dDivSize2, out int nX, out double dDivLog)
        {
            double dDivSize = dDiffMax / nDivs;


            dDivLog = System.Math.Log10(dDivSize);
            double dDivLogTemp = dDivLog - System.Math.Floor(dDivLog);
            if (dDivLogTemp > System.Math.Log10(5))
            {
                nX = 10;
            }
            else if (dDivLogTemp > System.Math.Log10(2))
            {
                nX = 5;
            }
            else if (dDivLogTemp > 0)
            {
                nX = 2;
            }
            else
            {
                nX = 1;
            }

            dDivSize2 = (double)(nX) * System.Math.Pow(10, System.Math.Floor(dDivLog));
        }
        private void Results_Load(object sender, System.EventArgs e)
        {
            if (this.m_sCommandArgument != null)
            {
                m_bCanEnableResultsButton = true;
            }
            foreach (NavTabPage tabPage in tabControl1.TabPages)
            {
                if (tabPage.Name == "Report")
                {
                    ReportTab = tabPage;
                    tabControl1.Controls.Remove(tabPage);
                    break;
                }
            }
            
        }
    }
}
