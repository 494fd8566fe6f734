/*
 * Stand-in for the outside WPF shader-effect library's colour-invert effect, which the screens
 * hold for their night colours. No compiled pixel shader comes with this stand-in, so the content
 * is drawn unchanged.
 */
using System.Windows.Media.Effects;

namespace WpfShaderEffectLibrary
{
    public class Invert : ShaderEffect
    {
    }
}
