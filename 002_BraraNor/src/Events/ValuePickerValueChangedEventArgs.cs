using System;

namespace BraraNor.Events
{
    /// <summary>
    /// A form element's picked value changed; elements that depend on it reload their choices.
    /// </summary>
    public class ValuePickerValueChangedEventArgs : EventArgs
    {
        public ValuePickerValueChangedEventArgs(string elementId, int valueId, string value)
        {
            ElementId = elementId;
            ValueId = valueId;
            Value = value;
        }

        public string ElementId { get; }

        public int ValueId { get; }

        public string Value { get; }
    }
}
