using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Ixmebex.Colours;
using Ixmebex.UIControls;

namespace Ixmebex.UIControls
{
  /// <summary>
  /// For use with LoggerCore startup when not using a <see cref="ProgressForm"/>.
  /// </summary>
  public partial class SplashScreenForm : BaseForm
  {
    /// <summary>
    /// While true, clicks, Enter and Escape no longer close the form, so a splash screen has to be
    /// closed by the code that showed it.
    /// </summary>
    bool SplashScreenMode     = false;
    /// <summary>
    /// The status label is visible only after StartSplashScreenMode, so text set here in about-box
    /// mode stays hidden.
    /// </summary>
    public string StatusText
    {
      get  { return m_StatusLabel.Text; }
      set  { m_StatusLabel.Text = value; }
    }

    /// <summary>
    /// Writes to a red-on-black label that the designer creates hidden; this property changes only
    /// its text, not its visibility.
    /// </summary>
    public string CmdLineLabel
    {
      get  { return m_CmdLineLabel.Text; }
      set  { m_CmdLineLabel.Text = value; }
    }

    /// <summary>
    /// Shared by the information labels and the status line in the constructor.
    /// </summary>
    Color TextThemeColour = Color.FromArgb( 0xFF, 55, 160, 150 );

    /// <summary>
    /// Constructor.
    /// </summary>
    public SplashScreenForm()
    {
      // Must run first: it creates the labels and the image that every later line uses.
      InitializeComponent();
      // Hides the wait image and the status line until a caller asks for splash mode.
      StartAboutBoxMode();

      // Replaces the background image loaded from the form resources.
      BackgroundImage               = ProductSettings.SplashImage;
      m_ProductNameLabel.Text       = "Data Analysis Tool";
      m_VersionLabel.Text           = string.Format( "Version {0}", AssemblyVersion ); 
      m_CopyrightLabel.Text         = AssemblyCopyright;
      m_CompanyNameLabel.Text       = AssemblyCompany;
      m_CompanyWebAddressLabel.Text = "www.ixmebex.example";
      m_StatusLabel.Text            = "";
      m_CmdLineLabel.Text           = "";

      // Runs before the fore colours below, so those explicit colours are applied after it.
      ApplicationColours.SetContainerControlColours( this );

      m_ProductNameLabel.ForeColor       =
      m_VersionLabel.ForeColor           =
      m_CopyrightLabel.ForeColor         =
      m_CompanyNameLabel.ForeColor       =
      m_CompanyWebAddressLabel.ForeColor = TextThemeColour;

      m_StatusLabel.ForeColor = TextThemeColour;
      m_CmdLineLabel.ForeColor = Color.Red;


    }

    private bool CtrlAltPressed()
    {
      if ( ( Control.ModifierKeys & Keys.Control ) == Keys.Control &&
           ( Control.ModifierKeys & Keys.Alt ) == Keys.Alt )
      {
        return true;

      }

      return false;
    }

    /// <summary>
    /// Start mode where the form pulses until closed by the user.
    /// </summary>
    public void StartSplashScreenMode()
    {
      SplashScreenMode                   = true;
      // The image list and interval are set before Start, so the animation runs at 60 ms per frame
      // instead of the designer's 100.
      m_AnimatedWaitImage.Visible        = true;
      m_StatusLabel.Visible              = true;
      m_AnimatedWaitImage.ImageList      = ImageProvider.GetWaitImageList();
      m_AnimatedWaitImage.TimerInterval  = 60;
      m_AnimatedWaitImage.Start();
    }

    /// <summary>
    /// Start mode where the form is a usual about box, that closes on a mouse click.
    /// </summary>
    public void StartAboutBoxMode()
    {
      SplashScreenMode                   = false;
      m_AnimatedWaitImage.Visible        = false;
      m_StatusLabel.Visible              = false;
    }

    #region Assembly Attribute Accessors

    /// <summary>
    /// Gets the application assembly title.
    /// </summary>
    public string AssemblyTitle
    {
      get
      {
        object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes( typeof( AssemblyTitleAttribute ), false );
        if ( attributes.Length > 0 )
        {
          AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[ 0 ];
          if ( titleAttribute.Title != "" )
          {
            return titleAttribute.Title;
          }
        }
        return System.IO.Path.GetFileNameWithoutExtension( Assembly.GetExecutingAssembly().CodeBase );
      }
    }

    /// <summary>
    /// Gets the application assembly version.
    /// </summary>
    public string AssemblyVersion
    {
      get
      {
        Version appVersion   = Assembly.GetExecutingAssembly().GetName().Version;
        string version       = String.Empty;
        string majorVersion  = appVersion.Major.ToString();
        string minorVersion  = appVersion.Minor.ToString( "00" );
        string buildVersion  = appVersion.Build.ToString( "00" );
        string rev           = appVersion.Revision.ToString();
        version              = majorVersion + "." + minorVersion + "." + buildVersion + "." + rev;
        return version;
      }
    }

    /// <summary>
    /// Gets the application assembly description.
    /// </summary>
    public string AssemblyDescription
    {
      get
      {
        object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes( typeof( AssemblyDescriptionAttribute ), false );
        if ( attributes.Length == 0 )
        {
          return String.Empty;
        }
        return ( (AssemblyDescriptionAttribute)attributes[ 0 ] ).Description;
      }
    }

    /// <summary>
    /// Gets the application assembly product.
    /// </summary>
    public string AssemblyProduct
    {
      get
      {
        object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes( typeof( AssemblyProductAttribute ), false );
        if ( attributes.Length == 0 )
        {
          return String.Empty;
        }
        return ( (AssemblyProductAttribute)attributes[ 0 ] ).Product;
      }
    }

    /// <summary>
    /// Gets the application assembly copyright information.
    /// </summary>
    public string AssemblyCopyright
    {
      get
      {
        object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes( typeof( AssemblyCopyrightAttribute ), false );
        if ( attributes.Length == 0 )
        {
          return String.Empty;
        }
        return ( (AssemblyCopyrightAttribute)attributes[ 0 ] ).Copyright;
      }
    }

    /// <summary>
    /// Gets the application assembly company name.
    /// </summary>
    public string AssemblyCompany
    {
      get
      {
        // Fixed text; unlike the other accessors it does not read an assembly attribute.
        return "Ixmebex International Ltd";
      }
    }
    #endregion

    /// <summary>
    /// Wired to Click on every control, on the form and on the hidden button, which is both
    /// AcceptButton and CancelButton, so a click, Enter or Escape all arrive here.
    /// </summary>
    private void CloseFormHandler( object sender, EventArgs e )
    {
      if ( !SplashScreenMode )
      {
        Close();
      }
    }

    private void SplashScreenForm_Load( object sender, EventArgs e )
    {
      if ( null != Owner )
      {
        var ownerBounds  = Owner.Bounds;

        // Centres with integer division: an owner at X 100 and width 800 with a form width of 500
        // gives 100 + (800 - 500) / 2 = 250; a form wider than its owner starts left of it.
        // Without an owner the designer position is kept.
        var splashLoc    = new Point( ( ownerBounds.X + ( ( ownerBounds.Width - Size.Width ) / 2 ) ), ( ownerBounds.Y + ( ( ownerBounds.Height - Size.Height ) / 2 ) ) );
        var newBounds    = new Rectangle( splashLoc, Size );

        Bounds = newBounds;
      }
    }

    /// <summary>
    /// Disposes the designer's component container when it exists, then lets the base form release
    /// its own resources.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if ( disposing && ( components != null ) )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }
  }
}
