/*
 * Picks the TimePicker format once, at construction, from the device's 24-hour setting.
 */
using BraraNor.Interfaces;
using Xamarin.Forms;

namespace BraraNor.View.Custom
{
    public class CustomTimePicker : Xamarin.Forms.TimePicker
    {
        public CustomTimePicker()
        {
            if (DependencyService.Get<IDeviceInfo>().is24HrsFormat)
            {
                // For 14:05 this shows 14:05, while the other branch shows 2:05 PM.
                Format = "H:mm"; //24 Hr Format
            }
            else
            {
                Format = "h:mm tt";
            }
        }
    }
}
