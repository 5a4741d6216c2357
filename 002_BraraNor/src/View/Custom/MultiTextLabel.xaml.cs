/*
 * Lists the three places where text can be truncated: head, middle and tail.
 */
namespace BraraNor.View.Custom
{
    public enum TruncateMode
    {
        TruncateHead,
        TruncateMiddle,
        TruncateTail
    }
}
