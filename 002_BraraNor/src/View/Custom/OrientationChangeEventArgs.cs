/*
 * Event data holding one settable device orientation value for orientation-change handlers.
 */
namespace BraraNor.View.Custom
{
    public class OrientationChangeEventArgs : System.EventArgs
    {
        public BraraNor.Interfaces.DeviceOrientations orientation { get; set; }
    }
}
