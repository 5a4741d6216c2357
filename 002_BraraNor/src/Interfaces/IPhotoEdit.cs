/*
 * Photo editing actions: ClearAll, shaped as an event handler, and a draw-mode toggle.
 */
using System;

namespace BraraNor.Interfaces
{
    public interface IPhotoEdit
    {
        void ClearAll(object sender, EventArgs e);

        void ChangeDrawMode();
    }
}
