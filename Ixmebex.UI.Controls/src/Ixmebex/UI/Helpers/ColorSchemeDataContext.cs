/*
 * Keeps one process-wide object that owns two parallel sets of SolidColorBrush values, one per
 * scheme, plus a pair of brushes that both schemes share, and it raises PropertyChanged on every
 * setter call. Each colour role appears three times. A WhiteScheme property and a CustomScheme
 * property always read and write their own field. A CurrentScheme property picks one of those two
 * fields by comparing ColorScheme with WhiteScheme on every get and every set. Callers reach the
 * object through Instance or GetInstance, switch schemes by assigning ColorScheme, and must then
 * read the CurrentScheme values again, because only the name ColorScheme is announced for that
 * change.
 */
namespace Ixmebex.UI.Helpers
{
  using System;
  using System.ComponentModel;
  using System.Runtime.CompilerServices;
  using System.Windows.Media;


  /// <summary>
  /// Sealed, with only a private constructor, so s_Instance is the only object of this type that
  /// can exist; all brush state lives in its instance fields and stays until the process ends.
  /// </summary>
  public sealed class ColorSchemeDataContext : INotifyPropertyChanged
  {
    #region Construction

    /// <summary>
    /// Returns the object built by the s_Instance field initializer, which runs at or before the
    /// first use of any static member of the class. Every later read yields the same reference, so
    /// a brush replaced through it is seen by every screen bound to it.
    /// </summary>
    public static ColorSchemeDataContext Instance
    {
      get { return s_Instance; }
    }


    /// <summary>
    /// Returns the same reference as Instance; the two never differ, so code may mix them freely.
    /// </summary>
    public static ColorSchemeDataContext GetInstance()
    {
      return s_Instance;
    }


    #endregion



    /// <summary>
    /// The body is empty because every field, including m_ColorScheme and all brushes, gets its
    /// value from its initializer, and C# runs those initializers before the constructor body.
    /// Being private, it is called exactly once, by the s_Instance initializer.
    /// </summary>
    private ColorSchemeDataContext()
    {
    }



    #region INotifyPropertyChanged

    /// <summary>
    /// Raised on every setter call, even when the new value equals the old one. The object lives as
    /// long as the process, so a handler attached with += stays referenced, and keeps its owner
    /// reachable, until it is removed with -=.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Every caller in this class passes the property name as a string literal, so CallerMemberName
    /// never supplies it here; renaming a property without editing its literal leaves bindings on
    /// the new name without updates.
    /// </summary>
    private void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
      // The null-conditional call reads the delegate once: with no subscribers nothing happens,
      // and a handler removed on another thread between the test and the call cannot cause a
      // NullReferenceException.
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }


    #endregion


    #region Members

    /// <summary>
    /// ColorScheme must equal this value for every CurrentScheme property to use the white brushes.
    /// String == compares by value and by case, so "whitescheme" or "WhiteScheme " with a trailing
    /// space counts as the custom scheme.
    /// </summary>
    public static readonly string WhiteScheme = "WhiteScheme";
    /// <summary>
    /// Used only as the start value of m_ColorScheme. The CurrentScheme properties never test for
    /// it; they test only for WhiteScheme, so any other value, including null or an unknown name,
    /// selects the custom brushes exactly as this one does.
    /// </summary>
    public static readonly string CustomScheme = "CustomScheme";

    /// <summary>
    /// Single instance
    /// </summary>
    private static readonly ColorSchemeDataContext s_Instance = new ColorSchemeDataContext();

    /// <summary>
    /// Reads the static CustomScheme while s_Instance is being built. Static initializers run in
    /// textual order, and WhiteScheme and CustomScheme are declared above s_Instance, so both are
    /// already set. If s_Instance were moved above them, this field would be null: every
    /// CurrentScheme property would still return the custom brushes, and IsWhiteTheme would return
    /// false.
    /// </summary>
    private string m_ColorScheme = CustomScheme;

    /// <summary>
    /// Brushes built with new SolidColorBrush are separate, unfrozen instances, so their Color can
    /// be changed in place. Fields taken from Brushes, such as the next two, hold the shared
    /// predefined brushes, which WPF freezes. Changing their Color throws
    /// InvalidOperationException, so a new brush must be assigned through the setter instead.
    /// </summary>
    private SolidColorBrush m_WhiteSchemeSelectedBackgroundBrush = new SolidColorBrush(Color.FromArgb(255, 215, 245, 255));
    private SolidColorBrush m_WhiteSchemeScrollBackgroundBrush = new SolidColorBrush(Color.FromArgb(255, 235, 235, 235));
    /// <summary>
    /// Brushes.DarkGray here and the same named brush used anywhere else in the program are one
    /// object; replacing this field through its setter changes only this slot.
    /// </summary>
    private SolidColorBrush m_WhiteSchemeScrollThumbBrush = Brushes.DarkGray;
    private SolidColorBrush m_WhiteSchemeOuterBorderBrush = Brushes.LightGray;
    private SolidColorBrush m_WhiteSchemeInnerBorderBrush = new SolidColorBrush(Color.FromArgb(255, 140, 140, 140));
    /// <summary>
    /// Alpha 128 of 255 makes this brush about half opaque, so what lies behind it shows through.
    /// The disabled border below has the same ARGB but is a second brush object, so the two can be
    /// changed independently.
    /// </summary>
    private SolidColorBrush m_WhiteSchemeCentralBorderBrush = new SolidColorBrush(Color.FromArgb(128, 140, 140, 140));
    /// <summary>
    /// The same Brushes.SteelBlue object also fills the custom scheme's outer border, button border
    /// and foreground slots. Because it is frozen, none of these slots can alter it, so the sharing
    /// never couples them.
    /// </summary>
    private SolidColorBrush m_WhiteSchemeButtonBorderBrush = Brushes.SteelBlue;
    private SolidColorBrush m_WhiteSchemeDisabledBorderBrush = new SolidColorBrush(Color.FromArgb(128, 140, 140, 140));
    private SolidColorBrush m_WhiteSchemeBackgroundBrush = Brushes.WhiteSmoke;
    /// <summary>
    /// Brushes.Black is also the start value of m_UserModifiedForegroundBrush: the same frozen
    /// object in both places.
    /// </summary>
    private SolidColorBrush m_WhiteSchemeForegroundBrush = Brushes.Black;
    private SolidColorBrush m_WhiteSchemeCheckedForegroundBrush = Brushes.DarkBlue;
    /// <summary>
    /// Gainsboro fills both the disabled and the read-only backgrounds, so in this scheme those two
    /// states look alike until one of the brushes is replaced.
    /// </summary>
    private SolidColorBrush m_WhiteSchemeDisabledBackgroundBrush = Brushes.Gainsboro;
    private SolidColorBrush m_WhiteSchemeDisabledForegroundBrush = new SolidColorBrush(Color.FromArgb(255, 175, 175, 175));
    private SolidColorBrush m_WhiteSchemeReadOnlyBackgroundBrush = Brushes.Gainsboro;
    private SolidColorBrush m_WhiteSchemeReadOnlyForegroundBrush = new SolidColorBrush(Color.FromArgb(255, 0, 32, 128));
    private SolidColorBrush m_WhiteSchemeNotRecommendedBackgroundBrush = new SolidColorBrush(Color.FromArgb(255, 255, 192, 192));
    private SolidColorBrush m_WhiteSchemeReceiveForegroundBrush = new SolidColorBrush(Color.FromArgb(255, 48, 170, 48));
    /// <summary>
    /// The transmit brush has the same ARGB in both schemes, but each scheme gets its own instance,
    /// so changing the Color of one leaves the other unchanged.
    /// </summary>
    private SolidColorBrush m_WhiteSchemeTransmitForegroundBrush = new SolidColorBrush(Color.FromArgb(255, 187, 64, 64));
    private SolidColorBrush m_WhiteSchemeOldDataForegroundBrush = new SolidColorBrush(Color.FromArgb(255, 255, 164, 0));
    private SolidColorBrush m_WhiteSchemeTextSelectionBrush = new SolidColorBrush(Color.FromArgb(255, 255, 153, 32));
    private SolidColorBrush m_WhiteSchemeTextHighlightBrush = new SolidColorBrush(Color.FromArgb(255, 102, 102, 255));
    private SolidColorBrush m_WhiteSchemeTextGuideBrush = Brushes.LightGray;
    private SolidColorBrush m_WhiteSchemeAttitudeCompassArrowBrush = new SolidColorBrush(Color.FromArgb(255, 0, 32, 128));
    private SolidColorBrush m_WhiteSchemeAttitudeScaleTextBrush = new SolidColorBrush(Color.FromArgb(255, 0, 32, 128));
    /// <summary>
    /// The large fill uses the small fill's RGB at alpha 128 instead of 255, so on the same
    /// background it shows the same hue, paler. The menu highlight background has this ARGB too, as
    /// a brush object of its own.
    /// </summary>
    private SolidColorBrush m_WhiteSchemeAttitudeMainPointLargeFillBrush = new SolidColorBrush(Color.FromArgb(128, 30, 80, 110));
    private SolidColorBrush m_WhiteSchemeAttitudeMainPointSmallFillBrush = new SolidColorBrush(Color.FromArgb(255, 30, 80, 110));
    private SolidColorBrush m_WhiteSchemeMenuHighlightBackgroundBrush = new SolidColorBrush(Color.FromArgb(128, 30, 80, 110));

    /// <summary>
    /// The custom scheme fields mirror the white ones name for name, one for every role above. The
    /// CurrentScheme getters read this set whenever ColorScheme differs from WhiteScheme, which is
    /// the state at start-up.
    /// </summary>
    private SolidColorBrush m_CustomSchemeSelectedBackgroundBrush = new SolidColorBrush(Color.FromArgb(255, 25, 35, 65));
    private SolidColorBrush m_CustomSchemeScrollBackgroundBrush = new SolidColorBrush(Color.FromArgb(255, 16, 16, 16));
    /// <summary>
    /// Built with new SolidColorBrush(Colors.SteelBlue) instead of Brushes.SteelBlue, so unlike the
    /// outer border just below, this brush is unfrozen and its own object.
    /// </summary>
    private SolidColorBrush m_CustomSchemeScrollThumbBrush = new SolidColorBrush(Colors.SteelBlue);
    private SolidColorBrush m_CustomSchemeOuterBorderBrush = Brushes.SteelBlue;
    private SolidColorBrush m_CustomSchemeInnerBorderBrush = new SolidColorBrush(Color.FromArgb(255, 70, 130, 180));
    private SolidColorBrush m_CustomSchemeCentralBorderBrush = new SolidColorBrush(Color.FromArgb(128, 70, 130, 180));
    private SolidColorBrush m_CustomSchemeButtonBorderBrush = Brushes.SteelBlue;
    private SolidColorBrush m_CustomSchemeDisabledBorderBrush = new SolidColorBrush(Color.FromArgb(255, 140, 140, 140));
    /// <summary>
    /// FromArgb(255, 0, 0, 0) gives an opaque black brush that, unlike Brushes.Black, is unfrozen,
    /// so its Color can be changed without replacing the field.
    /// </summary>
    private SolidColorBrush m_CustomSchemeBackgroundBrush = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
    private SolidColorBrush m_CustomSchemeForegroundBrush = Brushes.SteelBlue;
    private SolidColorBrush m_CustomSchemeCheckedForegroundBrush = Brushes.Lime;
    private SolidColorBrush m_CustomSchemeDisabledBackgroundBrush = new SolidColorBrush(Color.FromArgb(255, 48, 48, 48));
    private SolidColorBrush m_CustomSchemeDisabledForegroundBrush = new SolidColorBrush(Color.FromArgb(255, 175, 175, 175));
    private SolidColorBrush m_CustomSchemeReadOnlyBackgroundBrush = new SolidColorBrush(Color.FromArgb(255, 32, 32, 32));
    private SolidColorBrush m_CustomSchemeReadOnlyForegroundBrush = new SolidColorBrush(Color.FromArgb(255, 175, 175, 175));
    private SolidColorBrush m_CustomSchemeNotRecommendedBackgroundBrush = new SolidColorBrush(Color.FromArgb(255, 25, 0, 0));
    private SolidColorBrush m_CustomSchemeReceiveForegroundBrush = new SolidColorBrush(Color.FromArgb(255, 80, 170, 80));
    private SolidColorBrush m_CustomSchemeTransmitForegroundBrush = new SolidColorBrush(Color.FromArgb(255, 187, 64, 64));
    private SolidColorBrush m_CustomSchemeOldDataForegroundBrush = new SolidColorBrush(Color.FromArgb(255, 255, 164, 0));
    private SolidColorBrush m_CustomSchemeTextSelectionBrush = new SolidColorBrush(Color.FromArgb(255, 170, 170, 255));
    private SolidColorBrush m_CustomSchemeTextHighlightBrush = new SolidColorBrush(Color.FromArgb(255, 255, 255, 0));
    private SolidColorBrush m_CustomSchemeTextGuideBrush = new SolidColorBrush(Color.FromArgb(255, 48, 48, 48));
    private SolidColorBrush m_CustomSchemeAttitudeCompassArrowBrush = new SolidColorBrush(Colors.Yellow);
    private SolidColorBrush m_CustomSchemeAttitudeScaleTextBrush = new SolidColorBrush(Colors.LightSkyBlue);
    private SolidColorBrush m_CustomSchemeAttitudeMainPointLargeFillBrush = new SolidColorBrush(Color.FromArgb(128, 60, 160, 220));
    private SolidColorBrush m_CustomSchemeAttitudeMainPointSmallFillBrush = new SolidColorBrush(Color.FromArgb(255, 0, 160, 255));
    private SolidColorBrush m_CustomSchemeMenuHighlightBackgroundBrush = new SolidColorBrush(Color.FromArgb(128, 60, 160, 220));

    /// <summary>
    /// This pair serves both schemes. The CurrentScheme properties never route to it, so it keeps
    /// its colours when ColorScheme changes. The background starts with the same ARGB as the two
    /// OldData foreground brushes, but as a separate object.
    /// </summary>
    private SolidColorBrush m_UserModifiedBackgroundBrush = new SolidColorBrush(Color.FromArgb(255, 255, 164, 0));
    private SolidColorBrush m_UserModifiedForegroundBrush = Brushes.Black;


    #endregion



    /// <summary>
    /// Gets or sets the color scheme that is currently active
    /// </summary>
    public string ColorScheme
    {
      get { return (m_ColorScheme); }
      set
      {
        // Any string is stored without a check, and the event fires even if the value is
        // unchanged. The CurrentScheme properties compare against WhiteScheme on every read, so
        // the new scheme applies from the next read and no brushes are copied.
        m_ColorScheme = value;
        // Only ColorScheme is announced, not IsWhiteTheme or any CurrentScheme name; a view
        // showing those values must watch for ColorScheme and read them again to redraw in the new
        // scheme.
        OnPropertyChanged("ColorScheme");
      }
    }


    /// <summary>
    /// Computed from ColorScheme on each read and never raised as a change of its own. It returns
    /// false for CustomScheme, for null, and for any text that differs from WhiteScheme in case or
    /// spacing.
    /// </summary>
    public bool IsWhiteTheme
    {
      get { return (ColorScheme == WhiteScheme); }
    }


    #region White scheme colors

    /// <summary>
    /// WhiteScheme properties always read and write the white field whatever ColorScheme holds, so
    /// the light scheme can be edited while the custom one is displayed.
    /// </summary>
    public SolidColorBrush WhiteSchemeScrollBackgroundBrush
    {
      get { return (m_WhiteSchemeScrollBackgroundBrush); }
      set
      {
        m_WhiteSchemeScrollBackgroundBrush = value;
        // Only this name is announced. While the white scheme is active, bindings on
        // CurrentSchemeScrollBackgroundBrush receive no notice of this change and keep the old
        // brush until they read again.
        OnPropertyChanged("WhiteSchemeScrollBackgroundBrush");
      }
    }


    public SolidColorBrush WhiteSchemeSelectedBackgroundBrush
    {
      get { return (m_WhiteSchemeSelectedBackgroundBrush); }
      set
      {
        // A null value is stored as given; while the white scheme is active,
        // CurrentSchemeSelectedBackgroundBrush then returns null as well.
        m_WhiteSchemeSelectedBackgroundBrush = value;
        OnPropertyChanged("WhiteSchemeSelectedBackgroundBrush");
      }
    }


    public SolidColorBrush WhiteSchemeScrollThumbBrush
    {
      get { return (m_WhiteSchemeScrollThumbBrush); }
      set
      {
        m_WhiteSchemeScrollThumbBrush = value;
        OnPropertyChanged("WhiteSchemeScrollThumbBrush");
      }
    }

    public SolidColorBrush WhiteSchemeOuterBorderBrush
    {
      get { return (m_WhiteSchemeOuterBorderBrush); }
      set
      {
        m_WhiteSchemeOuterBorderBrush = value;
        OnPropertyChanged("WhiteSchemeOuterBorderBrush");
      }
    }


    public SolidColorBrush WhiteSchemeInnerBorderBrush
    {
      get { return (m_WhiteSchemeInnerBorderBrush); }
      set
      {
        m_WhiteSchemeInnerBorderBrush = value;
        OnPropertyChanged("WhiteSchemeInnerBorderBrush");
      }
    }


    public SolidColorBrush WhiteSchemeCentralBorderBrush
    {
      get { return (m_WhiteSchemeCentralBorderBrush); }
      set
      {
        m_WhiteSchemeCentralBorderBrush = value;
        OnPropertyChanged("WhiteSchemeCentralBorderBrush");
      }
    }


    public SolidColorBrush WhiteSchemeButtonBorderBrush
    {
      get { return (m_WhiteSchemeButtonBorderBrush); }
      set
      {
        m_WhiteSchemeButtonBorderBrush = value;
        OnPropertyChanged("WhiteSchemeButtonBorderBrush");
      }
    }


    public SolidColorBrush WhiteSchemeDisabledBorderBrush
    {
      get { return (m_WhiteSchemeDisabledBorderBrush); }
      set
      {
        m_WhiteSchemeDisabledBorderBrush = value;
        OnPropertyChanged("WhiteSchemeDisabledBorderBrush");
      }
    }


    /// <summary>
    /// CurrentSchemeBackgroundBrush returns this WhiteSmoke brush while ColorScheme equals
    /// WhiteScheme; before that, at start-up, it returns the custom black brush instead.
    /// </summary>
    public SolidColorBrush WhiteSchemeBackgroundBrush
    {
      get { return (m_WhiteSchemeBackgroundBrush); }
      set
      {
        m_WhiteSchemeBackgroundBrush = value;
        OnPropertyChanged("WhiteSchemeBackgroundBrush");
      }
    }


    public SolidColorBrush WhiteSchemeForegroundBrush
    {
      get { return (m_WhiteSchemeForegroundBrush); }
      set
      {
        m_WhiteSchemeForegroundBrush = value;
        OnPropertyChanged("WhiteSchemeForegroundBrush");
      }
    }


    public SolidColorBrush WhiteSchemeCheckedForegroundBrush
    {
      get { return (m_WhiteSchemeCheckedForegroundBrush); }
      set
      {
        m_WhiteSchemeCheckedForegroundBrush = value;
        OnPropertyChanged("WhiteSchemeCheckedForegroundBrush");
      }
    }


    public SolidColorBrush WhiteSchemeDisabledBackgroundBrush
    {
      get { return (m_WhiteSchemeDisabledBackgroundBrush); }
      set
      {
        m_WhiteSchemeDisabledBackgroundBrush = value;
        OnPropertyChanged("WhiteSchemeDisabledBackgroundBrush");
      }
    }


    public SolidColorBrush WhiteSchemeDisabledForegroundBrush
    {
      get { return (m_WhiteSchemeDisabledForegroundBrush); }
      set
      {
        m_WhiteSchemeDisabledForegroundBrush = value;
        OnPropertyChanged("WhiteSchemeDisabledForegroundBrush");
      }
    }


    public SolidColorBrush WhiteSchemeReadOnlyBackgroundBrush
    {
      get { return (m_WhiteSchemeReadOnlyBackgroundBrush); }
      set
      {
        m_WhiteSchemeReadOnlyBackgroundBrush = value;
        OnPropertyChanged("WhiteSchemeReadOnlyBackgroundBrush");
      }
    }


    public SolidColorBrush WhiteSchemeReadOnlyForegroundBrush
    {
      get { return (m_WhiteSchemeReadOnlyForegroundBrush); }
      set
      {
        m_WhiteSchemeReadOnlyForegroundBrush = value;
        OnPropertyChanged("WhiteSchemeReadOnlyForegroundBrush");
      }
    }


    public SolidColorBrush WhiteSchemeNotRecommendedBackgroundBrush
    {
      get { return (m_WhiteSchemeNotRecommendedBackgroundBrush); }
      set
      {
        m_WhiteSchemeNotRecommendedBackgroundBrush = value;
        OnPropertyChanged("WhiteSchemeNotRecommendedBackgroundBrush");
      }
    }


    /// <summary>
    /// Starts with the same ARGB as the custom scheme's OldData brush and as
    /// UserModifiedBackgroundBrush; all three are separate objects, so recolouring one in place
    /// changes none of the others.
    /// </summary>
    public SolidColorBrush WhiteSchemeOldDataForegroundBrush
    {
      get { return (m_WhiteSchemeOldDataForegroundBrush); }
      set
      {
        m_WhiteSchemeOldDataForegroundBrush = value;
        OnPropertyChanged("WhiteSchemeOldDataForegroundBrush");
      }
    }


    public SolidColorBrush WhiteSchemeReceiveForegroundBrush
    {
      get { return (m_WhiteSchemeReceiveForegroundBrush); }
      set
      {
        m_WhiteSchemeReceiveForegroundBrush = value;
        OnPropertyChanged("WhiteSchemeReceiveForegroundBrush");
      }
    }


    public SolidColorBrush WhiteSchemeTransmitForegroundBrush
    {
      get { return (m_WhiteSchemeTransmitForegroundBrush); }
      set
      {
        m_WhiteSchemeTransmitForegroundBrush = value;
        OnPropertyChanged("WhiteSchemeTransmitForegroundBrush");
      }
    }


    public SolidColorBrush WhiteSchemeTextSelectionBrush
    {
      get { return (m_WhiteSchemeTextSelectionBrush); }
      set
      {
        m_WhiteSchemeTextSelectionBrush = value;
        OnPropertyChanged("WhiteSchemeTextSelectionBrush");
      }
    }


    public SolidColorBrush WhiteSchemeTextHighlightBrush
    {
      get { return (m_WhiteSchemeTextHighlightBrush); }
      set
      {
        m_WhiteSchemeTextHighlightBrush = value;
        OnPropertyChanged("WhiteSchemeTextHighlightBrush");
      }
    }


    public SolidColorBrush WhiteSchemeTextGuideBrush
    {
      get { return (m_WhiteSchemeTextGuideBrush); }
      set
      {
        m_WhiteSchemeTextGuideBrush = value;
        OnPropertyChanged("WhiteSchemeTextGuideBrush");
      }
    }


    public SolidColorBrush WhiteSchemeAttitudeCompassArrowBrush
    {
      get { return (m_WhiteSchemeAttitudeCompassArrowBrush); }
      set
      {
        m_WhiteSchemeAttitudeCompassArrowBrush = value;
        OnPropertyChanged("WhiteSchemeAttitudeCompassArrowBrush");
      }
    }


    public SolidColorBrush WhiteSchemeAttitudeScaleTextBrush
    {
      get { return (m_WhiteSchemeAttitudeScaleTextBrush); }
      set
      {
        m_WhiteSchemeAttitudeScaleTextBrush = value;
        OnPropertyChanged("WhiteSchemeAttitudeScaleTextBrush");
      }
    }


    public SolidColorBrush WhiteSchemeAttitudeMainPointLargeFillBrush
    {
      get { return (m_WhiteSchemeAttitudeMainPointLargeFillBrush); }
      set
      {
        m_WhiteSchemeAttitudeMainPointLargeFillBrush = value;
        OnPropertyChanged("WhiteSchemeAttitudeMainPointLargeFillBrush");
      }
    }

    /// <summary>
    /// Together with the large fill above, this keeps the 255 against 128 alpha split of the white
    /// scheme; assigning a brush with a different alpha here changes that contrast only for the
    /// white scheme.
    /// </summary>
    public SolidColorBrush WhiteSchemeAttitudeMainPointSmallFillBrush
    {
      get { return (m_WhiteSchemeAttitudeMainPointSmallFillBrush); }
      set
      {
        m_WhiteSchemeAttitudeMainPointSmallFillBrush = value;
        OnPropertyChanged("WhiteSchemeAttitudeMainPointSmallFillBrush");
      }
    }


    /// <summary>
    /// Last of the white set. Like every property in this group, it ignores ColorScheme entirely,
    /// so reading it always gives the light brush, even while the custom scheme is displayed.
    /// </summary>
    public SolidColorBrush WhiteSchemeMenuHighlightBackgroundBrush
    {
      get { return (m_WhiteSchemeMenuHighlightBackgroundBrush); }
      set
      {
        m_WhiteSchemeMenuHighlightBackgroundBrush = value;
        OnPropertyChanged("WhiteSchemeMenuHighlightBackgroundBrush");
      }
    }


    #endregion



    #region Custom scheme colors

    /// <summary>
    /// Counterpart of WhiteSchemeScrollBackgroundBrush. A write here changes what
    /// CurrentSchemeScrollBackgroundBrush returns only while ColorScheme is not WhiteScheme, which
    /// also covers null and unknown names.
    /// </summary>
    public SolidColorBrush CustomSchemeScrollBackgroundBrush
    {
      get { return (m_CustomSchemeScrollBackgroundBrush); }
      set
      {
        m_CustomSchemeScrollBackgroundBrush = value;
        OnPropertyChanged("CustomSchemeScrollBackgroundBrush");
      }
    }


    public SolidColorBrush CustomSchemeSelectedBackgroundBrush
    {
      get { return (m_CustomSchemeSelectedBackgroundBrush); }
      set
      {
        m_CustomSchemeSelectedBackgroundBrush = value;
        OnPropertyChanged("CustomSchemeSelectedBackgroundBrush");
      }
    }


    public SolidColorBrush CustomSchemeScrollThumbBrush
    {
      get { return (m_CustomSchemeScrollThumbBrush); }
      set
      {
        m_CustomSchemeScrollThumbBrush = value;
        OnPropertyChanged("CustomSchemeScrollThumbBrush");
      }
    }

    public SolidColorBrush CustomSchemeOuterBorderBrush
    {
      get { return (m_CustomSchemeOuterBorderBrush); }
      set
      {
        m_CustomSchemeOuterBorderBrush = value;
        OnPropertyChanged("CustomSchemeOuterBorderBrush");
      }
    }


    public SolidColorBrush CustomSchemeInnerBorderBrush
    {
      get { return (m_CustomSchemeInnerBorderBrush); }
      set
      {
        m_CustomSchemeInnerBorderBrush = value;
        OnPropertyChanged("CustomSchemeInnerBorderBrush");
      }
    }


    public SolidColorBrush CustomSchemeCentralBorderBrush
    {
      get { return (m_CustomSchemeCentralBorderBrush); }
      set
      {
        m_CustomSchemeCentralBorderBrush = value;
        OnPropertyChanged("CustomSchemeCentralBorderBrush");
      }
    }


    public SolidColorBrush CustomSchemeButtonBorderBrush
    {
      get { return (m_CustomSchemeButtonBorderBrush); }
      set
      {
        m_CustomSchemeButtonBorderBrush = value;
        OnPropertyChanged("CustomSchemeButtonBorderBrush");
      }
    }


    public SolidColorBrush CustomSchemeDisabledBorderBrush
    {
      get { return (m_CustomSchemeDisabledBorderBrush); }
      set
      {
        m_CustomSchemeDisabledBorderBrush = value;
        OnPropertyChanged("CustomSchemeDisabledBorderBrush");
      }
    }


    /// <summary>
    /// Starts as the only fully opaque black brush in the custom set; CurrentSchemeBackgroundBrush
    /// returns it from the first read, because m_ColorScheme starts as CustomScheme.
    /// </summary>
    public SolidColorBrush CustomSchemeBackgroundBrush
    {
      get { return (m_CustomSchemeBackgroundBrush); }
      set
      {
        m_CustomSchemeBackgroundBrush = value;
        OnPropertyChanged("CustomSchemeBackgroundBrush");
      }
    }


    public SolidColorBrush CustomSchemeForegroundBrush
    {
      get { return (m_CustomSchemeForegroundBrush); }
      set
      {
        m_CustomSchemeForegroundBrush = value;
        OnPropertyChanged("CustomSchemeForegroundBrush");
      }
    }


    /// <summary>
    /// Starts as Brushes.Lime, a frozen predefined brush, so to change the checked colour, assign a
    /// new brush here rather than setting Color on the returned one.
    /// </summary>
    public SolidColorBrush CustomSchemeCheckedForegroundBrush
    {
      get { return (m_CustomSchemeCheckedForegroundBrush); }
      set
      {
        m_CustomSchemeCheckedForegroundBrush = value;
        OnPropertyChanged("CustomSchemeCheckedForegroundBrush");
      }
    }


    public SolidColorBrush CustomSchemeDisabledBackgroundBrush
    {
      get { return (m_CustomSchemeDisabledBackgroundBrush); }
      set
      {
        m_CustomSchemeDisabledBackgroundBrush = value;
        OnPropertyChanged("CustomSchemeDisabledBackgroundBrush");
      }
    }


    public SolidColorBrush CustomSchemeDisabledForegroundBrush
    {
      get { return (m_CustomSchemeDisabledForegroundBrush); }
      set
      {
        m_CustomSchemeDisabledForegroundBrush = value;
        OnPropertyChanged("CustomSchemeDisabledForegroundBrush");
      }
    }


    public SolidColorBrush CustomSchemeReadOnlyBackgroundBrush
    {
      get { return (m_CustomSchemeReadOnlyBackgroundBrush); }
      set
      {
        m_CustomSchemeReadOnlyBackgroundBrush = value;
        OnPropertyChanged("CustomSchemeReadOnlyBackgroundBrush");
      }
    }


    public SolidColorBrush CustomSchemeReadOnlyForegroundBrush
    {
      get { return (m_CustomSchemeReadOnlyForegroundBrush); }
      set
      {
        m_CustomSchemeReadOnlyForegroundBrush = value;
        OnPropertyChanged("CustomSchemeReadOnlyForegroundBrush");
      }
    }


    public SolidColorBrush CustomSchemeNotRecommendedBackgroundBrush
    {
      get { return (m_CustomSchemeNotRecommendedBackgroundBrush); }
      set
      {
        m_CustomSchemeNotRecommendedBackgroundBrush = value;
        OnPropertyChanged("CustomSchemeNotRecommendedBackgroundBrush");
      }
    }


    public SolidColorBrush CustomSchemeReceiveForegroundBrush
    {
      get { return (m_CustomSchemeReceiveForegroundBrush); }
      set
      {
        m_CustomSchemeReceiveForegroundBrush = value;
        OnPropertyChanged("CustomSchemeReceiveForegroundBrush");
      }
    }


    public SolidColorBrush CustomSchemeTransmitForegroundBrush
    {
      get { return (m_CustomSchemeTransmitForegroundBrush); }
      set
      {
        m_CustomSchemeTransmitForegroundBrush = value;
        OnPropertyChanged("CustomSchemeTransmitForegroundBrush");
      }
    }


    public SolidColorBrush CustomSchemeOldDataForegroundBrush
    {
      get { return (m_CustomSchemeOldDataForegroundBrush); }
      set
      {
        m_CustomSchemeOldDataForegroundBrush = value;
        OnPropertyChanged("CustomSchemeOldDataForegroundBrush");
      }
    }


    public SolidColorBrush CustomSchemeTextSelectionBrush
    {
      get { return (m_CustomSchemeTextSelectionBrush); }
      set
      {
        m_CustomSchemeTextSelectionBrush = value;
        OnPropertyChanged("CustomSchemeTextSelectionBrush");
      }
    }


    public SolidColorBrush CustomSchemeTextHighlightBrush
    {
      get { return (m_CustomSchemeTextHighlightBrush); }
      set
      {
        m_CustomSchemeTextHighlightBrush = value;
        OnPropertyChanged("CustomSchemeTextHighlightBrush");
      }
    }


    public SolidColorBrush CustomSchemeTextGuideBrush
    {
      get { return (m_CustomSchemeTextGuideBrush); }
      set
      {
        m_CustomSchemeTextGuideBrush = value;
        OnPropertyChanged("CustomSchemeTextGuideBrush");
      }
    }


    public SolidColorBrush CustomSchemeAttitudeCompassArrowBrush
    {
      get { return (m_CustomSchemeAttitudeCompassArrowBrush); }
      set
      {
        m_CustomSchemeAttitudeCompassArrowBrush = value;
        OnPropertyChanged("CustomSchemeAttitudeCompassArrowBrush");
      }
    }


    public SolidColorBrush CustomSchemeAttitudeScaleTextBrush
    {
      get { return (m_CustomSchemeAttitudeScaleTextBrush); }
      set
      {
        m_CustomSchemeAttitudeScaleTextBrush = value;
        OnPropertyChanged("CustomSchemeAttitudeScaleTextBrush");
      }
    }


    public SolidColorBrush CustomSchemeAttitudeMainPointLargeFillBrush
    {
      get { return (m_CustomSchemeAttitudeMainPointLargeFillBrush); }
      set
      {
        m_CustomSchemeAttitudeMainPointLargeFillBrush = value;
        OnPropertyChanged("CustomSchemeAttitudeMainPointLargeFillBrush");
      }
    }


    public SolidColorBrush CustomSchemeAttitudeMainPointSmallFillBrush
    {
      get { return (m_CustomSchemeAttitudeMainPointSmallFillBrush); }
      set
      {
        m_CustomSchemeAttitudeMainPointSmallFillBrush = value;
        OnPropertyChanged("CustomSchemeAttitudeMainPointSmallFillBrush");
      }
    }


    /// <summary>
    /// Last of the custom set. Its ARGB equals that of CustomSchemeAttitudeMainPointLargeFillBrush,
    /// but each field holds its own object, so they can diverge.
    /// </summary>
    public SolidColorBrush CustomSchemeMenuHighlightBackgroundBrush
    {
      get { return (m_CustomSchemeMenuHighlightBackgroundBrush); }
      set
      {
        m_CustomSchemeMenuHighlightBackgroundBrush = value;
        OnPropertyChanged("CustomSchemeMenuHighlightBackgroundBrush");
      }
    }


    #endregion



    #region User modified color scheme colors

    /// <summary>
    /// Neither this property nor its foreground partner has a scheme prefix, and no CurrentScheme
    /// property routes to them, so one assignment here applies whatever ColorScheme holds.
    /// </summary>
    public SolidColorBrush UserModifiedBackgroundBrush
    {
      get { return (m_UserModifiedBackgroundBrush); }
      set
      {
        m_UserModifiedBackgroundBrush = value;
        OnPropertyChanged("UserModifiedBackgroundBrush");
      }
    }


    /// <summary>
    /// Starts as the same frozen Brushes.Black object as WhiteSchemeForegroundBrush. Replacing
    /// either field through its setter leaves the other pointing at the original brush.
    /// </summary>
    public SolidColorBrush UserModifiedForegroundBrush
    {
      get { return (m_UserModifiedForegroundBrush); }
      set
      {
        m_UserModifiedForegroundBrush = value;
        OnPropertyChanged("UserModifiedForegroundBrush");
      }
    }


    #endregion



    #region Current theme only colours


    #region Background Colors

    /// <summary>
    /// Each CurrentScheme property tests ColorScheme separately on get and on set. For example,
    /// with ColorScheme at its start value CustomScheme, setting this property replaces
    /// m_CustomSchemeScrollBackgroundBrush and leaves the white field untouched. After ColorScheme
    /// becomes WhiteScheme, the getter returns the untouched white brush.
    /// </summary>
    public SolidColorBrush CurrentSchemeScrollBackgroundBrush
    {
      get { return (ColorScheme == WhiteScheme ? m_WhiteSchemeScrollBackgroundBrush : m_CustomSchemeScrollBackgroundBrush); }
      set
      {
        if (ColorScheme == WhiteScheme)
        {
          m_WhiteSchemeScrollBackgroundBrush = value;
        }
        else
        {
          m_CustomSchemeScrollBackgroundBrush = value;
        }
        // Only the CurrentScheme name is raised; bindings on CustomSchemeScrollBackgroundBrush or
        // WhiteSchemeScrollBackgroundBrush are not told that their field was replaced.
        OnPropertyChanged("CurrentSchemeScrollBackgroundBrush");
      }
    }


    public SolidColorBrush CurrentSchemeSelectedBackgroundBrush
    {
      get { return (ColorScheme == WhiteScheme ? m_WhiteSchemeSelectedBackgroundBrush : m_CustomSchemeSelectedBackgroundBrush); }
      set
      {
        if (ColorScheme == WhiteScheme)
        {
          m_WhiteSchemeSelectedBackgroundBrush = value;
        }
        else
        {
          m_CustomSchemeSelectedBackgroundBrush = value;
        }
        OnPropertyChanged("CurrentSchemeSelectedBackgroundBrush");
      }
    }


    /// <summary>
    /// The two arms differ in kind: the white field holds the frozen Brushes.DarkGray, and the
    /// custom one an unfrozen brush of its own, so whether the returned brush's Color can be
    /// changed in place depends on the active scheme.
    /// </summary>
    public SolidColorBrush CurrentSchemeScrollThumbBrush
    {
      get { return (ColorScheme == WhiteScheme ? m_WhiteSchemeScrollThumbBrush : m_CustomSchemeScrollThumbBrush); }
      set
      {
        if (ColorScheme == WhiteScheme)
        {
          m_WhiteSchemeScrollThumbBrush = value;
        }
        else
        {
          m_CustomSchemeScrollThumbBrush = value;
        }
        OnPropertyChanged("CurrentSchemeScrollThumbBrush");
      }
    }

    public SolidColorBrush CurrentSchemeOuterBorderBrush
    {
      get { return (ColorScheme == WhiteScheme ? m_WhiteSchemeOuterBorderBrush : m_CustomSchemeOuterBorderBrush); }
      set
      {
        if (ColorScheme == WhiteScheme)
        {
          m_WhiteSchemeOuterBorderBrush = value;
        }
        else
        {
          m_CustomSchemeOuterBorderBrush = value;
        }
        OnPropertyChanged("CurrentSchemeOuterBorderBrush");
      }
    }


    public SolidColorBrush CurrentSchemeInnerBorderBrush
    {
      get { return (ColorScheme == WhiteScheme ? m_WhiteSchemeInnerBorderBrush : m_CustomSchemeInnerBorderBrush); }
      set
      {
        if (ColorScheme == WhiteScheme)
        {
          m_WhiteSchemeInnerBorderBrush = value;
        }
        else
        {
          m_CustomSchemeInnerBorderBrush = value;
        }
        OnPropertyChanged("CurrentSchemeInnerBorderBrush");
      }
    }


    public SolidColorBrush CurrentSchemeCentralBorderBrush
    {
      get { return (ColorScheme == WhiteScheme ? m_WhiteSchemeCentralBorderBrush : m_CustomSchemeCentralBorderBrush); }
      set
      {
        if (ColorScheme == WhiteScheme)
        {
          m_WhiteSchemeCentralBorderBrush = value;
        }
        else
        {
          m_CustomSchemeCentralBorderBrush = value;
        }
        OnPropertyChanged("CurrentSchemeCentralBorderBrush");
      }
    }


    public SolidColorBrush CurrentSchemeButtonBorderBrush
    {
      get { return (ColorScheme == WhiteScheme ? m_WhiteSchemeButtonBorderBrush : m_CustomSchemeButtonBorderBrush); }
      set
      {
        if (ColorScheme == WhiteScheme)
        {
          m_WhiteSchemeButtonBorderBrush = value;
        }
        else
        {
          m_CustomSchemeButtonBorderBrush = value;
        }
        OnPropertyChanged("CurrentSchemeButtonBorderBrush");
      }
    }


    public SolidColorBrush CurrentSchemeDisabledBorderBrush
    {
      get { return (ColorScheme == WhiteScheme ? m_WhiteSchemeDisabledBorderBrush : m_CustomSchemeDisabledBorderBrush); }
      set
      {
        if (ColorScheme == WhiteScheme)
        {
          m_WhiteSchemeDisabledBorderBrush = value;
        }
        else
        {
          m_CustomSchemeDisabledBorderBrush = value;
        }
        OnPropertyChanged("CurrentSchemeDisabledBorderBrush");
      }
    }


    /// <summary>
    /// With ColorScheme at CustomScheme, this returns the opaque black brush; with WhiteScheme, the
    /// frozen WhiteSmoke brush. The comparison is the same ordinal string test used by
    /// IsWhiteTheme.
    /// </summary>
    public SolidColorBrush CurrentSchemeBackgroundBrush
    {
      get { return (ColorScheme == WhiteScheme ? m_WhiteSchemeBackgroundBrush : m_CustomSchemeBackgroundBrush); }
      set
      {
        if (ColorScheme == WhiteScheme)
        {
          m_WhiteSchemeBackgroundBrush = value;
        }
        else
        {
          m_CustomSchemeBackgroundBrush = value;
        }
        OnPropertyChanged("CurrentSchemeBackgroundBrush");
      }
    }


    /// <summary>
    /// At start-up this returns Brushes.SteelBlue, the frozen brush shared with the custom outer
    /// and button borders. To recolour text, assign a new brush here rather than changing the
    /// returned brush's Color.
    /// </summary>
    public SolidColorBrush CurrentSchemeForegroundBrush
    {
      get { return (ColorScheme == WhiteScheme ? m_WhiteSchemeForegroundBrush : m_CustomSchemeForegroundBrush); }
      set
      {
        if (ColorScheme == WhiteScheme)
        {
          m_WhiteSchemeForegroundBrush = value;
        }
        else
        {
          m_CustomSchemeForegroundBrush = value;
        }
        OnPropertyChanged("CurrentSchemeForegroundBrush");
      }
    }


    /// <summary>
    /// Both arms start as predefined frozen brushes, DarkBlue for white and Lime for custom, so
    /// neither scheme's checked colour can be changed in place until a new brush is assigned.
    /// </summary>
    public SolidColorBrush CurrentSchemeCheckedForegroundBrush
    {
      get { return (ColorScheme == WhiteScheme ? m_WhiteSchemeCheckedForegroundBrush : m_CustomSchemeCheckedForegroundBrush); }
      set
      {
        if (ColorScheme == WhiteScheme)
        {
          m_WhiteSchemeCheckedForegroundBrush = value;
        }
        else
        {
          m_CustomSchemeCheckedForegroundBrush = value;
        }
        OnPropertyChanged("CurrentSchemeCheckedForegroundBrush");
      }
    }


    public SolidColorBrush CurrentSchemeDisabledBackgroundBrush
    {
      get { return (ColorScheme == WhiteScheme ? m_WhiteSchemeDisabledBackgroundBrush : m_CustomSchemeDisabledBackgroundBrush); }
      set
      {
        if (ColorScheme == WhiteScheme)
        {
          m_WhiteSchemeDisabledBackgroundBrush = value;
        }
        else
        {
          m_CustomSchemeDisabledBackgroundBrush = value;
        }
        OnPropertyChanged("CurrentSchemeDisabledBackgroundBrush");
      }
    }


    public SolidColorBrush CurrentSchemeDisabledForegroundBrush
    {
      get { return (ColorScheme == WhiteScheme ? m_WhiteSchemeDisabledForegroundBrush : m_CustomSchemeDisabledForegroundBrush); }
      set
      {
        if (ColorScheme == WhiteScheme)
        {
          m_WhiteSchemeDisabledForegroundBrush = value;
        }
        else
        {
          m_CustomSchemeDisabledForegroundBrush = value;
        }
        OnPropertyChanged("CurrentSchemeDisabledForegroundBrush");
      }
    }


    /// <summary>
    /// In the white scheme, this and CurrentSchemeDisabledBackgroundBrush return the very same
    /// Gainsboro object; in the custom scheme they differ, RGB 32,32,32 against 48,48,48.
    /// </summary>
    public SolidColorBrush CurrentSchemeReadOnlyBackgroundBrush
    {
      get { return (ColorScheme == WhiteScheme ? m_WhiteSchemeReadOnlyBackgroundBrush : m_CustomSchemeReadOnlyBackgroundBrush); }
      set
      {
        if (ColorScheme == WhiteScheme)
        {
          m_WhiteSchemeReadOnlyBackgroundBrush = value;
        }
        else
        {
          m_CustomSchemeReadOnlyBackgroundBrush = value;
        }
        OnPropertyChanged("CurrentSchemeReadOnlyBackgroundBrush");
      }
    }


    /// <summary>
    /// The custom arm has the same ARGB as the custom disabled foreground, and the white arm the
    /// same ARGB as the white compass arrow and scale text, each as a separate object.
    /// </summary>
    public SolidColorBrush CurrentSchemeReadOnlyForegroundBrush
    {
      get { return (ColorScheme == WhiteScheme ? m_WhiteSchemeReadOnlyForegroundBrush : m_CustomSchemeReadOnlyForegroundBrush); }
      set
      {
        if (ColorScheme == WhiteScheme)
        {
          m_WhiteSchemeReadOnlyForegroundBrush = value;
        }
        else
        {
          m_CustomSchemeReadOnlyForegroundBrush = value;
        }
        OnPropertyChanged("CurrentSchemeReadOnlyForegroundBrush");
      }
    }


    public SolidColorBrush CurrentSchemeNotRecommendedBackgroundBrush
    {
      get { return (ColorScheme == WhiteScheme ? m_WhiteSchemeNotRecommendedBackgroundBrush : m_CustomSchemeNotRecommendedBackgroundBrush); }
      set
      {
        if (ColorScheme == WhiteScheme)
        {
          m_WhiteSchemeNotRecommendedBackgroundBrush = value;
        }
        else
        {
          m_CustomSchemeNotRecommendedBackgroundBrush = value;
        }
        OnPropertyChanged("CurrentSchemeNotRecommendedBackgroundBrush");
      }
    }


    /// <summary>
    /// Assigning here while ColorScheme is null writes the custom field, because null is not equal
    /// to WhiteScheme and the else branch takes every value but WhiteScheme.
    /// </summary>
    public SolidColorBrush CurrentSchemeReceiveForegroundBrush
    {
      get { return (ColorScheme == WhiteScheme ? m_WhiteSchemeReceiveForegroundBrush : m_CustomSchemeReceiveForegroundBrush); }
      set
      {
        if (ColorScheme == WhiteScheme)
        {
          m_WhiteSchemeReceiveForegroundBrush = value;
        }
        else
        {
          m_CustomSchemeReceiveForegroundBrush = value;
        }
        OnPropertyChanged("CurrentSchemeReceiveForegroundBrush");
      }
    }


    public SolidColorBrush CurrentSchemeOldDataForegroundBrush
    {
      get { return (ColorScheme == WhiteScheme ? m_WhiteSchemeOldDataForegroundBrush : m_CustomSchemeOldDataForegroundBrush); }
      set
      {
        if (ColorScheme == WhiteScheme)
        {
          m_WhiteSchemeOldDataForegroundBrush = value;
        }
        else
        {
          m_CustomSchemeOldDataForegroundBrush = value;
        }
        OnPropertyChanged("CurrentSchemeOldDataForegroundBrush");
      }
    }


    /// <summary>
    /// Both arms start with equal ARGB, so until one is replaced, switching ColorScheme changes
    /// which object is returned but not the colour drawn.
    /// </summary>
    public SolidColorBrush CurrentSchemeTransmitForegroundBrush
    {
      get { return (ColorScheme == WhiteScheme ? m_WhiteSchemeTransmitForegroundBrush : m_CustomSchemeTransmitForegroundBrush); }
      set
      {
        if (ColorScheme == WhiteScheme)
        {
          m_WhiteSchemeTransmitForegroundBrush = value;
        }
        else
        {
          m_CustomSchemeTransmitForegroundBrush = value;
        }
        OnPropertyChanged("CurrentSchemeTransmitForegroundBrush");
      }
    }


    public SolidColorBrush CurrentSchemeTextSelectionBrush
    {
      get { return (ColorScheme == WhiteScheme ? m_WhiteSchemeTextSelectionBrush : m_CustomSchemeTextSelectionBrush); }
      set
      {
        if (ColorScheme == WhiteScheme)
        {
          m_WhiteSchemeTextSelectionBrush = value;
        }
        else
        {
          m_CustomSchemeTextSelectionBrush = value;
        }
        OnPropertyChanged("CurrentSchemeTextSelectionBrush");
      }
    }


    /// <summary>
    /// The arms differ widely at start: opaque RGB 102,102,255 in white and 255,255,0 in custom, so
    /// text drawn with this brush changes colour completely when a screen reads it again after a
    /// scheme switch.
    /// </summary>
    public SolidColorBrush CurrentSchemeTextHighlightBrush
    {
      get { return (ColorScheme == WhiteScheme ? m_WhiteSchemeTextHighlightBrush : m_CustomSchemeTextHighlightBrush); }
      set
      {
        if (ColorScheme == WhiteScheme)
        {
          m_WhiteSchemeTextHighlightBrush = value;
        }
        else
        {
          m_CustomSchemeTextHighlightBrush = value;
        }
        OnPropertyChanged("CurrentSchemeTextHighlightBrush");
      }
    }


    /// <summary>
    /// While the white scheme is active, the white arm is the same frozen LightGray object as the
    /// white outer border; assigning here replaces only the text guide field, so the border keeps
    /// that object.
    /// </summary>
    public SolidColorBrush CurrentSchemeTextGuideBrush
    {
      get { return (ColorScheme == WhiteScheme ? m_WhiteSchemeTextGuideBrush : m_CustomSchemeTextGuideBrush); }
      set
      {
        if (ColorScheme == WhiteScheme)
        {
          m_WhiteSchemeTextGuideBrush = value;
        }
        else
        {
          m_CustomSchemeTextGuideBrush = value;
        }
        OnPropertyChanged("CurrentSchemeTextGuideBrush");
      }
    }


    public SolidColorBrush CurrentSchemeAttitudeCompassArrowBrush
    {
      get { return (ColorScheme == WhiteScheme ? m_WhiteSchemeAttitudeCompassArrowBrush : m_CustomSchemeAttitudeCompassArrowBrush); }
      set
      {
        if (ColorScheme == WhiteScheme)
        {
          m_WhiteSchemeAttitudeCompassArrowBrush = value;
        }
        else
        {
          m_CustomSchemeAttitudeCompassArrowBrush = value;
        }
        OnPropertyChanged("CurrentSchemeAttitudeCompassArrowBrush");
      }
    }


    public SolidColorBrush CurrentSchemeAttitudeScaleTextBrush
    {
      get { return (ColorScheme == WhiteScheme ? m_WhiteSchemeAttitudeScaleTextBrush : m_CustomSchemeAttitudeScaleTextBrush); }
      set
      {
        if (ColorScheme == WhiteScheme)
        {
          m_WhiteSchemeAttitudeScaleTextBrush = value;
        }
        else
        {
          m_CustomSchemeAttitudeScaleTextBrush = value;
        }
        OnPropertyChanged("CurrentSchemeAttitudeScaleTextBrush");
      }
    }


    /// <summary>
    /// Both schemes keep the same alpha split: this large fill is 128 of 255, about half opaque,
    /// and the small fill is 255. The getter therefore returns a half-opaque brush in either
    /// scheme, with different RGB.
    /// </summary>
    public SolidColorBrush CurrentSchemeAttitudeMainPointLargeFillBrush
    {
      get { return (ColorScheme == WhiteScheme ? m_WhiteSchemeAttitudeMainPointLargeFillBrush : m_CustomSchemeAttitudeMainPointLargeFillBrush); }
      set
      {
        if (ColorScheme == WhiteScheme)
        {
          m_WhiteSchemeAttitudeMainPointLargeFillBrush = value;
        }
        else
        {
          m_CustomSchemeAttitudeMainPointLargeFillBrush = value;
        }
        OnPropertyChanged("CurrentSchemeAttitudeMainPointLargeFillBrush");
      }
    }


    public SolidColorBrush CurrentSchemeAttitudeMainPointSmallFillBrush
    {
      get { return (ColorScheme == WhiteScheme ? m_WhiteSchemeAttitudeMainPointSmallFillBrush : m_CustomSchemeAttitudeMainPointSmallFillBrush); }
      set
      {
        if (ColorScheme == WhiteScheme)
        {
          m_WhiteSchemeAttitudeMainPointSmallFillBrush = value;
        }
        else
        {
          m_CustomSchemeAttitudeMainPointSmallFillBrush = value;
        }
        OnPropertyChanged("CurrentSchemeAttitudeMainPointSmallFillBrush");
      }
    }

    /// <summary>
    /// As with every CurrentScheme property, a value set here belongs to the scheme active at that
    /// moment. Setting it, switching ColorScheme, then reading it returns the other scheme's brush,
    /// not the value just set.
    /// </summary>
    public SolidColorBrush CurrentSchemeMenuHighlightBackgroundBrush
    {
      get { return (ColorScheme == WhiteScheme ? m_WhiteSchemeMenuHighlightBackgroundBrush : m_CustomSchemeMenuHighlightBackgroundBrush); }
      set
      {
        if (ColorScheme == WhiteScheme)
        {
          m_WhiteSchemeMenuHighlightBackgroundBrush = value;
        }
        else
        {
          m_CustomSchemeMenuHighlightBackgroundBrush = value;
        }
        // Only this name is announced; a binding on WhiteSchemeMenuHighlightBackgroundBrush or
        // CustomSchemeMenuHighlightBackgroundBrush reads the new brush only when it next reads the
        // property on its own.
        OnPropertyChanged("CurrentSchemeMenuHighlightBackgroundBrush");
      }
    }


    #endregion 



    #endregion
  }
}
