using Xamarin.Forms;

namespace BraraNor.View.Custom
{
    /// <summary>
    /// Frame whose renderer fills it with its background colour inside a 1 px outline.
    /// </summary>
    public class CustomFrame : Frame
    {
    }
}
