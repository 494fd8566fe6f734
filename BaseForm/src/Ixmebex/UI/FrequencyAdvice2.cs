/*
 * The panel placed under the interrogate and reply signal table. No screen gives it any content or
 * settings, so it shows nothing of its own.
 */
using System.Windows.Controls;

namespace Ixmebex.UI
{
    public class FrequencyAdvice2 : UserControl
    {
    }
}
