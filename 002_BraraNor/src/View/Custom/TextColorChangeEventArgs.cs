using System;
using Xamarin.Forms;

namespace BraraNor.View.Custom
{
    /// <summary>
    /// Carries the colour of the note on a photo.
    /// </summary>
    public class TextColorChangeEventArgs : EventArgs
    {
        public Color TextColor { get; set; }
    }
}
