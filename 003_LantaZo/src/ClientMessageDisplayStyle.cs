namespace LantaZo
{
    public enum ClientMessageDisplayStyle
    {
        /// <summary>
        /// Values are listed in the order given by the trailing note.
        /// </summary>
        FADEIN, BLINK, NORMAL,  // Fade in, Blink, none
        fadeIn = FADEIN, blink = BLINK, none = NORMAL
    }
}
