/*
 * Declares one asynchronous operation that shares the file at a given path.
 */
using System.Threading.Tasks;

namespace BraraNor.Services.Abstraction
{
    public interface IMediaService
    {
        Task ShareFile(string path);
    }
}
