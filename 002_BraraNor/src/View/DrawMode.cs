/*
 * Lists three drawing modes: draw, text, or none.
 */
namespace BraraNor.View
{
    public enum DrawMode
    {
        Draw,
        Text,
        NONE
    }
}
