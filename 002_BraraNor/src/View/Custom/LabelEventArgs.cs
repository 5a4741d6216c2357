using System;

namespace BraraNor.View.Custom
{
    /// <summary>
    /// Carries the note text typed on a photo.
    /// </summary>
    public class LabelEventArgs : EventArgs
    {
        public string label { get; set; }
    }
}
