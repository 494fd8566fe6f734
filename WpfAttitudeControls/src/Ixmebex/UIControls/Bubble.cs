/*
 * Shows one monitored output on the parent control's AttitudeContentCanvas as a large dot, a
 * smaller dot on top, a text label and a trail of fading dots, with BubbleAttributes supplying the
 * type and the two brushes. Each element's position is kept only as a PointD in its Tag; this
 * class sets no canvas coordinates. The constructor only builds the elements, the first
 * UpdateRollPitch adds them to the canvas, and later calls push the previous reading into the
 * trail, which grows by one per call up to SnailTrailLength. Visible, NoData and SnailTrailLength
 * change visibility, colours or trail size, and DetachFromCanvas removes everything.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Collections.Generic;
using System.ComponentModel;

namespace Ixmebex.UIControls
{
    /// <summary>
    /// Class defining attributes of a bubble
    /// </summary>
    public class BubbleAttributes
    {
        /// <summary>
        /// constructor for <see cref="BubbleAttributes"/>
        /// </summary>
        /// <param name="type">type of this bubble object</param>
        /// <param name="largeFill">primary fill colour, transparency indicates <see cref="Bubble.NoData"/> = NOT_AVAILABLE </param>
        /// <param name="smallFill">second fill colour, transparency is NOT an indication of <see cref="Bubble.NoData"/> = NOT_AVAILABLE (should remain tintted)</param>
        public BubbleAttributes(BubbleType type, SolidColorBrush largeFill, SolidColorBrush smallFill)
        {
            this.BubbleType = type;
            this.PointLargeFill = largeFill;
            this.PointSmallFill = smallFill;
        }

        /// <summary>
        /// type of this bubble object
        /// </summary>
        public BubbleType BubbleType { get; set; }
        /// <summary>
        /// primary fill colour, transparency indicates <see cref="Bubble.NoData"/> = NOT_AVAILABLE
        /// </summary>
        public SolidColorBrush PointLargeFill { get; set; }
        /// <summary>
        /// second fill colour, transparency is NOT an indication of <see cref="Bubble.NoData"/> = NOT_AVAILABLE (should remain tintted)
        /// </summary>
        public SolidColorBrush PointSmallFill { get; set; }
            
    }

    /// <summary>
    /// Used in the <see cref="WpfMRAMControlN"/> to represent a specific output of interest
    /// </summary>
    public class Bubble
    {
        #region Constants
        /// <summary>
        /// diameter of the smaller snail trail bubbles
        /// </summary>
        private const int m_nSnailTrailDiameter      = 5;
        /// <summary>
        /// default diameter for bubble
        /// </summary>
        private const int m_nDefaultBubbleDiameter   = 15;
        #endregion

        #region Members
        /// <summary>
        /// custom pointer to class creating this object
        /// </summary>
        private WpfMRAMControlN m_ParentControl;
        /// <summary>
        /// instance of attributes of this bubble object
        /// </summary>
        private BubbleAttributes m_BubbleAttributes;
        /// <summary>
        /// set the length of snail trail here
        /// </summary>
        private int m_nSnailTrailLength  = 10;
        /// <summary>
        /// the moving encoding of snail trail in iteration order
        /// </summary>
        private List<Ellipse> m_SnailTrail = new List<Ellipse>();
        /// <summary>
        /// Drawn at the trail diameter (5) on z-index 6, above the large dot, and shares the
        /// current PointD Tag with it.
        /// </summary>
        private Ellipse m_PointSmall = new Ellipse();
        /// <summary>
        /// Drawn at diameter 15 on z-index 4, below the trail dots (5) and the small dot and label
        /// (6).
        /// </summary>
        private Ellipse m_PointLarge = new Ellipse();
        /// <summary>
        /// Label text is built from the description attributes of the bubble type.
        /// </summary>
        private TextBlock m_TextBlock = new TextBlock();
        #endregion

        #region Properties
        /// <summary>
        /// Reads through to the attributes object, so a later change to its BubbleType shows here.
        /// </summary>
        public BubbleType BubbleType
        {
            get { return m_BubbleAttributes.BubbleType; }
        }

        public TextBlock TextBlock
        {
            get { return m_TextBlock; }
            set { m_TextBlock = value; }
        }

        public Ellipse PointLarge
        {
            get { return m_PointLarge; }
            set { m_PointLarge = value; }
        }

        public Ellipse PointSmall
        {
            get { return m_PointSmall; }
            set { m_PointSmall = value; }
        }

        /// <summary>
        /// Index 0 holds the newest trail point and the last index the oldest; every ellipse in the
        /// list is also a child of the canvas.
        /// </summary>
        public List<Ellipse> SnailTrail
        {
            get { return m_SnailTrail; }
            set { m_SnailTrail = value; }
        }

        public int SnailTrailDiameter
        {
            get { return m_nSnailTrailDiameter; }
        }

        /// <summary>
        /// make bubble visible (or not) - hiding uses <see cref="Visibility.Hidden"/> and also clears the snail trail.
        /// </summary>
        public bool Visible
        {
            get
            {
                // Only the large dot is checked, so Hidden and Collapsed both read as false.
                if (m_PointLarge.Visibility == Visibility.Visible) return true;
                return false;
            }
            set
            {
                // Hidden keeps each element's layout slot, unlike Collapsed.
                var visibility = value ? Visibility.Visible : Visibility.Hidden;
                m_PointLarge.Visibility = visibility;
                m_PointSmall.Visibility = visibility;
                m_TextBlock.Visibility = visibility;
                if (value == false)
                {
                    // Dropping the length to 0 runs the setter's trim loop, which removes every
                    // trail ellipse from the canvas and the list; restoring the saved length lets
                    // later updates regrow the trail from empty.
                    int save = this.SnailTrailLength;
                    this.SnailTrailLength = 0;
                    this.SnailTrailLength = save;
                }
            }
        }

        /// <summary>
        /// Starts true, but the constructor assigns the normal fills directly, so the red colours
        /// appear only once NoData is set to true.
        /// </summary>
        private bool m_bNoData = true;

        public bool NoData
        {
            get { return m_bNoData; }
            set 
            {
                m_bNoData = value;

                // Only the two dots and the label change colour; trail ellipses keep their faded
                // PointLargeFill colour.
                if (m_bNoData)
                {
                    Color c = Colors.OrangeRed;
                    // OrangeRed at alpha 164 of 255; one new brush is shared by both dots.
                    var brush = new SolidColorBrush(Color.FromArgb(164, c.R, c.G, c.B));
                    m_PointLarge.Fill = brush;
                    m_PointSmall.Fill = brush;
                    m_TextBlock.Foreground = Brushes.Red;
                }
                else
                {
                    // The label takes the small-dot brush, matching the constructor.
                    m_PointLarge.Fill = m_BubbleAttributes.PointLargeFill;
                    m_PointSmall.Fill = m_BubbleAttributes.PointSmallFill;
                    m_TextBlock.Foreground = m_BubbleAttributes.PointSmallFill;
                }
            }
        }

        /// <summary>
        /// set the length of snail trail here - either use its getter or setter
        /// </summary>
        public int SnailTrailLength
        {
            get { return m_nSnailTrailLength; }
            set
            {
                // The new length is stored before trimming; raising it adds nothing now, as
                // UpdateRollPitch then grows the trail by one ellipse per call until it reaches
                // the new length.
                m_nSnailTrailLength = value;

                // Is our list too long ?
                bool bFade = false;			// set to TRUE when a change in circle count needs handling
                // Removes from the end, the oldest points: ten ellipses cut to six loses the four
                // oldest and the fade is recomputed over six.
                while ( m_SnailTrail.Count > m_nSnailTrailLength )
                {
                    // remove the last ellipse
                    Ellipse ellipse = m_SnailTrail[m_SnailTrail.Count-1];
                    m_ParentControl.AttitudeContentCanvas.Children.Remove(ellipse);
                    m_SnailTrail.RemoveAt(m_SnailTrail.Count-1);
                    bFade = true;			// we will need to re-calc colours since the snail-trail count has changed.
                }
                // do we need to re-calculate the colours of the remaining ellipses in the snail-trail
                if ( bFade == true )
                {
                    RecalculateSnailTrailColorFade();
                }
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// constructor assigns internal properties based on parameters
        /// </summary>
        /// <param name="parentControl">control that instatiating this object</param>
        /// <param name="attributes">attributes of this bubble object, see<see cref="BubbleAttributes"/></param>
        public Bubble(WpfMRAMControlN parentControl, BubbleAttributes attributes)
        {
            // Nothing is added to the canvas here; the first UpdateRollPitch call does that.
            m_ParentControl = parentControl;
            m_BubbleAttributes = attributes;
            // The label is an empty string if the type carries no description attributes.
            m_TextBlock.Text = GetDescriptionAttributeFromEnumValue(m_BubbleAttributes.BubbleType);
            m_TextBlock.FontFamily = new System.Windows.Media.FontFamily("Arial");
            m_TextBlock.FontSize = 16;
            m_TextBlock.Foreground = attributes.PointSmallFill;
            m_TextBlock.Background = System.Windows.Media.Brushes.Transparent;

            // define its size
            m_PointLarge.Width = m_nDefaultBubbleDiameter;
            m_PointLarge.Height = m_nDefaultBubbleDiameter;
            m_PointLarge.Fill = attributes.PointLargeFill;

            m_PointSmall.Width = m_nSnailTrailDiameter;
            m_PointSmall.Height = m_nSnailTrailDiameter;
            m_PointSmall.Fill = attributes.PointSmallFill;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Use to update roll/pitch positions. On the first call the bubble elements are added to the canvas.
        /// </summary>
        /// <param name="dRoll">value of roll</param>
        /// <param name="dPitch">value of pitch</param>
        public void UpdateRollPitch(double dRoll, double dPitch)
        {
            // Set only when the trail gains an ellipse, because the fade depends only on the trail
            // count and each ellipse's index.
            bool bNewLargeDotCreated = false;

            // make sure we have ellipse assigned to the canvas before processing
            if ( m_PointLarge.Parent != null )
            {
                // Once the elements are placed, the Tag holds the reading stored by the previous
                // call.
                PointD prevPt = m_PointLarge.Tag as PointD;			// get the previous value, which will persist in the Tag.

                // add new tiny ellipse ... creates snail trail ... but only if the list is less than the defined length
                if (m_SnailTrail.Count < m_nSnailTrailLength)
                {
                    // While under length, a new ellipse takes the previous point at index 0 and
                    // pushes older ones to higher indices; the first update after placement adds
                    // the first trail dot.
                    bNewLargeDotCreated = true;
                    Ellipse tinyEllipse = new Ellipse();
                    tinyEllipse.Height = m_nSnailTrailDiameter;
                    tinyEllipse.Width = m_nSnailTrailDiameter;
                    m_ParentControl.AttitudeContentCanvas.Children.Add(tinyEllipse);
                    Panel.SetZIndex(tinyEllipse, 5);
                    tinyEllipse.Tag = prevPt;											// carry the previous point over to the new trail item
                    m_SnailTrail.Insert(0,tinyEllipse);									// use a LIFO type push, to add newest point at top
                }
                else
                {
                    // swap values (we will reuse last item in list)
                    for (int n = 0; n < m_SnailTrail.Count; n++)
                    {
                        // With a full trail the ellipses and their fills stay put and only the
                        // Tags shift one place older: Tags [A,B,C] (A newest) with previous point
                        // P become [P,A,B], and C is dropped.
                        Ellipse curEllipse = m_SnailTrail[n];
                        PointD cur = curEllipse.Tag as PointD;

                        // make prev values take on the new point
                        curEllipse.Tag = prevPt;					// same as setting to m_PointSmall values

                        // set the current values, to continue with this swap loop
                        prevPt = cur;
                    }
                }

                // do we need to re-calculate the colours of the snail-trail (due to new-large diameter circle)
                if ( bNewLargeDotCreated == true )
                {
                    // A new count changes every alpha, so all trail fills are recomputed.
                    RecalculateSnailTrailColorFade();
                }
            }
            else // m_PointLarge.Parent == null
            {
                // add UI elements
                m_ParentControl.AttitudeContentCanvas.Children.Add(m_PointLarge);
                m_ParentControl.AttitudeContentCanvas.Children.Add(m_PointSmall);
                m_ParentControl.AttitudeContentCanvas.Children.Add(m_TextBlock);

                // Large dot at 4, trail dots at 5, small dot and label at 6, so the trail draws
                // over the large dot and under the small one.
                Panel.SetZIndex(m_PointLarge, 4);
                Panel.SetZIndex(m_PointSmall, 6);
                Panel.SetZIndex(m_TextBlock, 6);
            }

            // store these new values
            PointD curPt = new PointD(dRoll, dPitch);
            // Both dots share the same PointD instance; the next call reads it back as the
            // previous point.
            m_PointLarge.Tag = curPt;
            m_PointSmall.Tag = curPt;
        }

        /// <summary>
        /// Removes trail ellipses from the oldest end, then the dots and label; once they are no
        /// longer canvas children, a later UpdateRollPitch takes the first-call branch and adds
        /// them again.
        /// </summary>
        public void DetachFromCanvas()
        {
            // detach the snailtrail tail from canvas
            while (m_SnailTrail.Count > 0)
            {
                Ellipse ellipse = m_SnailTrail[m_SnailTrail.Count - 1];
                m_ParentControl.AttitudeContentCanvas.Children.Remove(ellipse);
                m_SnailTrail.RemoveAt(m_SnailTrail.Count - 1);
            }

            m_ParentControl.AttitudeContentCanvas.Children.Remove(m_PointLarge);
            m_ParentControl.AttitudeContentCanvas.Children.Remove(m_PointSmall);
            m_ParentControl.AttitudeContentCanvas.Children.Remove(m_TextBlock);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Recalculate the colour fade on all the snail-trail point items.
        /// </summary>
        private void RecalculateSnailTrailColorFade()
        {
            // Alpha falls linearly from 255 at index 0 to 0 at the last index: with five ellipses
            // the alphas are 255, 191, 127, 63, 0, and a single ellipse gets 255. The colour comes
            // from PointLargeFill with its own alpha replaced; Color is a struct, so the attribute
            // brush is unchanged.
            for (int n = 0; n < m_SnailTrail.Count; n++)
            {
                Ellipse eI = m_SnailTrail[n];
                // fade from 0->255 where  255=fully opaque
                double zI = (m_SnailTrail.Count - 1) - n;
                int AlphaI = m_SnailTrail.Count > 1 ? (int)(255.0 * zI / (m_SnailTrail.Count - 1)) : 255;
                Color c = m_BubbleAttributes.PointLargeFill.Color;
                c.A = (byte)AlphaI;
                eI.Fill = new SolidColorBrush(c);
            }
        }

        /// <summary>
        /// Enum.ToString joins flag names with commas; each name is looked up as a field and its
        /// first DescriptionAttribute appended, giving "X, Y" for two flags described X and Y.
        /// Names without the attribute are skipped. Any exception, such as a value that prints as a
        /// number and so matches no field, is swallowed and the text gathered so far is returned.
        /// </summary>
        public static string GetDescriptionAttributeFromEnumValue(Enum enumValue)
        {
            string Description = "";
            try
            {
                // split based on ","
                foreach ( string str in enumValue.ToString().Split(new string[]{","}, StringSplitOptions.None) )
                {
                    string enumName = str.Trim();
                    // query the attribute(s) from item
                    DescriptionAttribute[] vals = (DescriptionAttribute[])enumValue.GetType().GetField( enumName ).GetCustomAttributes(typeof(DescriptionAttribute), false);
                    if ( vals.Length > 0 )
                    { 
                        string strDes = vals[0].Description.ToString();
                        if( Description.Length > 0 )						// append a comma separated list for multiple
                        {
                            Description = Description + ", " + strDes;
                        }
                        else
                        {
                            Description = strDes;
                        }
                    }
                }
            }
            catch(Exception)
            {
            }

            return Description;
        }
        #endregion
    }
}
