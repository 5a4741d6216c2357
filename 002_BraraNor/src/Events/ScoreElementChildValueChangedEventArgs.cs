using System;

namespace BraraNor.Events
{
    /// <summary>
    /// A rating inside a score element changed, so the score is summed again.
    /// </summary>
    public class ScoreElementChildValueChangedEventArgs : EventArgs
    {
        public ScoreElementChildValueChangedEventArgs(string elementId)
        {
            ElementId = elementId;
        }

        public string ElementId { get; }
    }
}
