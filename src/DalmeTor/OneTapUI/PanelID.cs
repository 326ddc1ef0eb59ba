/*
 * Identifies each UI panel; PanelsManager finds a Panel by matching this value.
 */
namespace DalmeTor.OneTapUI
{
    public enum PanelID
    {
        INTRO,
        GAMEPLAY,
        HOME,
        SETTINGS,
        LOVE,
        STORE
    }
}
