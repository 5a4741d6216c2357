using System;
using Xamarin.Forms;

namespace BraraNor.View.Custom
{
    /// <summary>
    /// Carries the pen colour of the drawing on a photo.
    /// </summary>
    public class DrawColorChangeEventArgs : EventArgs
    {
        public Color DrawColor { get; set; }
    }
}
