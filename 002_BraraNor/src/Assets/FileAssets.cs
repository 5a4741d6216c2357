using System.Threading.Tasks;

namespace BraraNor.Assets
{
    /// <summary>
    /// The files bundled with the app (images such as the contact and add-contractor icons) ship
    /// inside the package, so they are ready as soon as the app runs; pages that show them await
    /// IsReady first.
    /// </summary>
    public static class FileAssets
    {
        public static Task IsReady()
        {
            return Task.CompletedTask;
        }
    }
}
