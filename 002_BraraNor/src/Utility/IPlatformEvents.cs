/*
 * Declares one event that is raised when the back button is pressed.
 */
using System;

namespace BraraNor.Utility
{
    public interface IPlatformEvents
    {
        event EventHandler BackButtonPressed;
    }
}
