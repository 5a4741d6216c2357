/*
 * Declares running an action on the main thread and running asynchronous work under a lock,
 * optionally with one argument.
 */
using System;
using System.Threading.Tasks;

namespace BraraNor.Services.Abstraction
{
    public interface IThreadService
    {
        void RunOnMainThread(Action action);
        Task RunLockedAsync(Func<Task> task);
        Task RunLockedAsync<T>(Func<T, Task> task, T arg);
    }
}
