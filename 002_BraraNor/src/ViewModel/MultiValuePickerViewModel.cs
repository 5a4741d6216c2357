/*
 * Picker field view model for multiple values. It holds the chosen items and derives an overflow
 * hint from their count, and setting SelectedItems raises notifications for both.
 */
using System;
using System.Windows.Input;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using System.Runtime.CompilerServices;
using BraraNor.Strings.enUS;
using BraraNor.Services;

namespace BraraNor.ViewModel
{
	public class MultiValuePickerViewModel : ValuePickerViewModel
	{
		public MultiValuePickerViewModel() : base()
		{
		}

		/// <summary>
		/// Hands the base no single value, and computes the hint from the initial items.
		/// </summary>
		public MultiValuePickerViewModel(string label, IEnumerable<MultiSelectItem> selectedItems = null, bool isRequired = false, ICommand command = null, bool isFieldVisible = true)
			: base(label,null,0,isRequired,command,isFieldVisible,null)
		{
			SelectedItems = selectedItems;
			multiValueExtraPlaceholder = MakeMultiValuePlaceholderText(selectedItems?.Count());
		}
	
		private IEnumerable<MultiSelectItem> selectedItems;
		public IEnumerable<MultiSelectItem> SelectedItems
		{
			get { return selectedItems; }
			set
			{
				selectedItems = value;
				NotifyPropertyChanged(nameof(SelectedItems));
				MultiValueExtraPlaceholder = MakeMultiValuePlaceholderText(value?.Count());
			}
		}

		private string multiValueExtraPlaceholder;
		public string MultiValueExtraPlaceholder
		{
			get { return multiValueExtraPlaceholder; }
			set
			{
				multiValueExtraPlaceholder = value;
				NotifyPropertyChanged(nameof(MultiValueExtraPlaceholder));
			}
		}

		/// <summary>
		/// Returns a hint only above three items: 5 items give "2+ more....". Three or fewer, or a
		/// null count, give null, because a null int? compared with 3 is false.
		/// </summary>
		private static string MakeMultiValuePlaceholderText(int? itemsLength)
		{
			return ((itemsLength > 3) ? itemsLength - 3 + "+ more...." : null);
		}

	}

}
