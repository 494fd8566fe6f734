/*
 * Focuses an element later: a thread-pool work item posts back to the element's dispatcher at
 * Normal priority, which then sets logical and keyboard focus. The caller returns before either
 * happens.
 */
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Ixmebex.UI.Helpers
{
    public static class FocusHelper
    {
        private delegate void MethodInvoker();

        public static void Focus(UIElement element)
        {
            ThreadPool.QueueUserWorkItem(foo =>
            {
                UIElement elem = (UIElement)foo;
                elem.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new MethodInvoker(() =>
                {  
                    elem.Focus();
                    Keyboard.Focus(elem);
                }));
            }, element);
        }
    }
}
