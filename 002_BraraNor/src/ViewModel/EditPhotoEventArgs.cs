/*
 * Event data that carries the photo view model chosen for editing.
 */
using System;
namespace BraraNor.ViewModel
{
	public class EditPhotoEventArgs : EventArgs
	{
		public PhotoViewModel EditPhoto 
		{
            get; 
            set; 
		}
	}
}
