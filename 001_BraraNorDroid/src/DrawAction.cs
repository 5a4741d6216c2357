/*
 * Kinds of drawing step: straight line, pen move, or quadratic curve.
 */
using Android.Graphics;

namespace BraraNor.Droid
{
    public enum DrawAction{
        LINE,
        MOVE,
        QUAD
    }
}
