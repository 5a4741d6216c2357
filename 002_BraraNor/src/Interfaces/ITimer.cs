/*
 * Starts a timer under a string id that awaits the given callback after the given hours, minutes
 * and seconds; Stop takes that id back.
 */
using System;
using System.Threading.Tasks;

namespace BraraNor.Interfaces
{
    public interface ITimer
    {
        void Start(string timerElapsedTaskId, Func<Task> timerElapsed, int hours, int minutes, int seconds);
        void Stop(string taskId);
    }
}
