/*
 * A property panel of the main window: the window subscribes the shown panel's handler to its
 * advanced-mode switch, so the panel can show or hide its expert settings.
 */
namespace CASIUS6
{
    public interface IAdvancedModeUserControl
    {
        void AdvancedModeStateChanged_Handler(bool bNewState);
    }
}
