/*
 * Dials a number asynchronously and reports the outcome as a bool.
 */
using System.Threading.Tasks;

namespace BraraNor.Interfaces
{
    public interface IDialer
    {
        Task<bool> Dial(string number);
    }
}
