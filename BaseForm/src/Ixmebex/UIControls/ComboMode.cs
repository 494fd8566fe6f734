/*
 * How a WpfMultiBox offers its choices: as a flat drop-down list, or as a cascading menu.
 */
namespace Ixmebex.UIControls
{
    public enum ComboMode
    {
        Combo,
        Menu
    }
}
