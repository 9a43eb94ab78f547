/*
 * Names four window placements; each lowercase alias shares its uppercase member's value.
 */
namespace LantaZo
{
    public enum ClientMessageWindowPosition
    {
        CENTER, MAXIMIZE, TRAY, NORMAL,  // Center, Max, Tray, Normal
        center = CENTER, maximized = MAXIMIZE, windowTray = TRAY, absolute = NORMAL
    }
}
