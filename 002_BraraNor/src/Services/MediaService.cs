/*
 * Shares the file at a path through the platform ISharing implementation once storage permission
 * is granted. The current status is checked first, and permission is requested only when it is not
 * yet granted. If it is still not granted, DevicePermissionException is thrown and nothing is
 * shared.
 */
using System.Threading.Tasks;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using BraraNor.Interfaces;
using BraraNor.Services.Abstraction;
using BraraNor.ViewModel.Exceptions;
using Xamarin.Forms;

namespace BraraNor.Services
{
    public class MediaService : IMediaService
    {
        public async Task ShareFile(string path)
        {
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
            if (status != PermissionStatus.Granted)
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(new [] {Permission.Storage});
                results.TryGetValue(Permission.Storage, out status);
            }

            if (status != PermissionStatus.Granted)
            {
                throw new DevicePermissionException();
            }
            
            await DependencyService.Get<ISharing>().ShareAsync(path);
        }
    }
}
