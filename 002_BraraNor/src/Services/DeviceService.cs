/*
 * Keeps the last screen size given to SetSize in one shared instance and derives the orientation
 * from it.
 */
using Xamarin.Forms;

namespace BraraNor.Services
{
    public class DeviceService
    {
        private DeviceService()
        {
        }

        public double Width { get; set; }
        public double Height { get; set; }
        private static DeviceService _instance;
        public static DeviceService Instance => _instance ?? (_instance = new DeviceService());

        public bool IsOrientationPortrait()
        {
            // Equal width and height count as not portrait; before SetSize is called both are 0,
            // so this returns false.
            return (_instance.Height > _instance.Width);
        }
        public void SetSize(double width, double height)
        {
            _instance.Width = width;
            _instance.Height = height;
        }


    }
}
