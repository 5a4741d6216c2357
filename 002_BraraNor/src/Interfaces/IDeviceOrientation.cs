/*
 * Gives the device orientation as Landscape, Portrait or Undefined through one method.
 */
namespace BraraNor.Interfaces
{
    public enum DeviceOrientations
    {
        Undefined,

        Landscape,

        Portrait
    }

    public interface IDeviceOrientation
    {
        DeviceOrientations GetOrientation();
    }
}
