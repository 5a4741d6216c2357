/*
 * Event data holding a single settable file name string for handlers.
 */
using System;

namespace BraraNor.View.Custom
{
    public class SavePhotoEventArgs : EventArgs
    {
        public string FileName { get; set; }
    }
}
