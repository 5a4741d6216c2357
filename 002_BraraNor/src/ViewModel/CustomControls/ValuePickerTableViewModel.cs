/*
 * Keeps the value pickers for a table in a collection that is created on first read, so it is
 * never null and is filled in place.
 */
using System.Collections.ObjectModel;

namespace BraraNor.ViewModel.CustomControls
{
	public class ValuePickerTableViewModel
	{
		private Collection<ValuePickerViewModel> _ValuePickerViewModels;
		public Collection<ValuePickerViewModel> ValuePickerViewModels
		{
			get
			{
				return _ValuePickerViewModels ?? (_ValuePickerViewModels = new Collection<ValuePickerViewModel>());
			}
		}
	}
}
