/*
 * Multi-line text element, identical in shape to TextElement.
 */
namespace BraraNor.Model.Collect.Elements
{
    public class TextAreaElement : TextElement
    {
    }
}
