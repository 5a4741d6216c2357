namespace BraraNor.View.Custom
{
    /// <summary>
    /// Where text is cut when it does not fit the label.
    /// </summary>
    public enum TruncateMode
    {
        START,
        MIDDLE,
        END,
        // The names the Android link button renderer uses.
        TruncateHead = START,
        TruncateMiddle = MIDDLE,
        TruncateTail = END
    }
}
