/*
 * Shares a photo file, given by its path, asynchronously.
 */
using System.Threading.Tasks;

namespace BraraNor.Interfaces
{
    public interface ISharing
    {
        Task ShareAsync(string photoPath);
    }
}
