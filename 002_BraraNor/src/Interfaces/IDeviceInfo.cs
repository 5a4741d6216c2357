/*
 * Exposes read-only device facts: a 24-hour clock flag, platform flags, model and version.
 */
using System;

namespace BraraNor.Interfaces
{
    public interface IDeviceInfo
    {
        bool is24HrsFormat { get; }

        bool IOS { get; }

        bool Android { get; }

        string Model { get; }

        string Version { get; }
    }
}
