namespace BraraNor.View
{
    /// <summary>
    /// Annotation tool currently active on a photo.
    /// </summary>
    public enum DrawMode
    {
        DRAW,
        TEXT,
        /// <summary>
        /// NONE disables input on the drawing surface.
        /// </summary>
        NONE,
        // The names the Android drawing view uses.
        Draw = DRAW,
        Text = TEXT
    }
}
