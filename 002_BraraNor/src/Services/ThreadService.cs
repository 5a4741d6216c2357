/*
 * Wraps the Xamarin.Forms main-thread dispatcher and a one-slot SemaphoreSlim. Both RunLockedAsync
 * overloads share the same gate, so locked work on this instance runs strictly one task at a time.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BraraNor.Services.Abstraction;
using Xamarin.Forms;

namespace BraraNor.Services
{
    /// <summary>
    /// Runs work on the UI thread, or one caller at a time.
    /// </summary>
    public class ThreadService : IThreadService
    {
        private readonly SemaphoreSlim gate = new SemaphoreSlim(1, 1);

        public void RunOnMainThread(Action action)
        {
            Device.BeginInvokeOnMainThread(action);
        }

        public Task RunLockedAsync(Func<Task> task)
        {
            return RunLockedAsync(t => t(), task);
        }

        public async Task RunLockedAsync<T>(Func<T, Task> task, T arg)
        {
            await gate.WaitAsync();
            try
            {
                await task(arg);
            }
            finally
            {
                // Released in finally, so a task that throws still lets the next waiter run; the
                // exception still reaches the caller.
                gate.Release();
            }
        }
    }
}
