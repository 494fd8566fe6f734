/*
 * Stand-in for the outside WPF shader-effect library's grey-scale effect, which the screens hold
 * to grey out disabled content. No compiled pixel shader comes with this stand-in, so the content
 * is drawn unchanged.
 */
using System.Windows.Media.Effects;

namespace WpfShaderEffectLibrary
{
    public class GrayScale : ShaderEffect
    {
    }
}
