/*
 * A multi-select element over the fixed options carried by the element. The constructor builds the
 * saved selection and a full list of unmarked options. A tap shows that list in
 * MultiItemSelectPage along with the current selection, and saving replaces SelectedItems. The
 * answer is the Identifier (option Key) of each selected item.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BraraNor.Delegates;
using BraraNor.Model.Collect.Responses;
using BraraNor.Model.Collect.Elements;
using Xamarin.Forms;

namespace BraraNor.ViewModel.CollectElements
{
	public class MultiPickerElementViewModel : MultiValuePickerViewModel, IElementViewModel
	{
		private readonly IEnumerable<MultiSelectItem> items;

		/// <summary>
		/// Required counts only when it has a value and that value is true, so a null Required
		/// means optional.
		/// </summary>
		public MultiPickerElementViewModel(MultiSelectListElement element, MultiSelectListResponse response, INavigationDelegate navigationDelegate)
			: base(element.Label, null, element.Required != null && element.Required.Value, null, true)
		{
			Id = element.ElementId;
			if (response?.Value != null)
			{
				// The join keeps only options whose Key matches a stored id. Stored ids with no
				// matching option are dropped, and the order follows element.Options.
				SelectedItems = element.Options
					.Join(response.Value, o => o.Key, selectedId => selectedId, (o, selectedId) => new MultiSelectItem(o.Key, o.Value, true, false, MultiSelectItemType.Generic))
					.ToArray();
			}
			// The full option list is built with nothing marked; which items are chosen is passed
			// to the popup separately as SelectedItems.
			items = element.Options.Select(o => new MultiSelectItem(o.Key, o.Value, false, false, MultiSelectItemType.Generic)).ToArray();
			Command = GetCommand(ShowListItemsAsync);
			NavigationDelegate = navigationDelegate;
		}
		public string InputControl
		{
			get
			{
				return "multiselect";
			}
		}

		public string Id { get; set; }

		public object GetFormResponse()
		{
			// Returns Identifiers (option Keys), unlike the GarnoTec multi select, which returns
			// numeric Ids.
			return SelectedItems == null ? null : SelectedItems.Select(i => i.Identifier).ToArray();
		}

		private async Task ShowListItemsAsync()
		{
			// No factory type or parent value is given, because the list is handed to the popup
			// directly by DisplaySelectableItems.
			MultiItemSelectViewModel viewModel = new MultiItemSelectViewModel(null, SelectedItems, Label, null, false, OnSave);
			viewModel.DisplaySelectableItems(items.ToList());
			await NavigationDelegate.PushPopupAsync("BraraNor.View.MultiItemSelectPage", viewModel, NavigationDelegate);
		}

		private void OnSave(List<MultiSelectItem> newSelectedItems)
		{
			SelectedItems = newSelectedItems.ToArray();
		}
	}
}
