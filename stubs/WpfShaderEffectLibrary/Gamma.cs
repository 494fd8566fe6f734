/*
 * Stand-in for the outside WPF shader-effect library's gamma effect. The screens set GammaValue
 * for their day/night brightness; the value is kept (and handed to shader register c0), but no
 * compiled pixel shader comes with this stand-in, so the content is drawn unchanged.
 */
using System.Windows;
using System.Windows.Media.Effects;

namespace WpfShaderEffectLibrary
{
    public class Gamma : ShaderEffect
    {
        public static readonly DependencyProperty GammaValueProperty =
            DependencyProperty.Register("GammaValue", typeof(float), typeof(Gamma),
                new UIPropertyMetadata(1.0f, PixelShaderConstantCallback(0)));

        public Gamma()
        {
            UpdateShaderValue(GammaValueProperty);
        }

        public float GammaValue
        {
            get { return (float)GetValue(GammaValueProperty); }
            set { SetValue(GammaValueProperty, value); }
        }
    }
}
