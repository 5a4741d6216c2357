/*
 * A multi-select form element whose choices come from a popup list, filtered by the value chosen
 * in a parent element. The constructor shows a saved answer again, subscribes to the shared
 * dispatcher's value-changed event, and makes the element visible when it has no parent or a
 * parent value is given. A tap opens MultiItemSelectPage, and the popup returns the chosen items
 * through OnSelectedItemsChanged. When the parent changes, the element is shown or hidden, its
 * selection is cleared and the new parent value is kept for filtering the next list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BraraNor.Delegates;
using BraraNor.Events;
using BraraNor.Model.Collect;
using BraraNor.Model.Collect.Elements;
using BraraNor.Model.Collect.Responses;

namespace BraraNor.ViewModel.CollectElements
{
	public class GarnoTecMultiSelectViewModel : MultiValuePickerViewModel, IElementViewModel
	{
		private readonly string parentId;
		private string parentSelectedValueId;

		public string InputControl
		{
			get
			{
				return "snt_multi_select";
			}
		}

		/// <summary>
		/// The last base argument is true when the element has no ParentId or a parent value is
		/// already known, the same check the GarnoTec single select uses.
		/// </summary>
		public GarnoTecMultiSelectViewModel(GarnoTecMultiSelectElement element, GarnoTecMultiSelectListResponse response, INavigationDelegate navigationDelegate, string parentValue)
			: base(element.Label, null, element.IsRequired(), null, string.IsNullOrEmpty(element.ParentId) || !string.IsNullOrEmpty(parentValue))
		{
			Id = element.ElementId;
			Entity = element.Entity;
			parentId = element.ParentId;
			parentSelectedValueId = parentValue;
			Command = GetCommand(ShowItemListAsync);
			NavigationDelegate = navigationDelegate;
			DispatcherService.Instance.ValuePickerValueChangedEvent += OnValuePickerValueChanged;
			LoadResponse(response);
		}

		public string Id { get; private set; }
		public string Entity { get; private set; }

		private async Task ShowItemListAsync()
		{
			string factoryType = GarnoTecEntityType.ConvertToFactoryType(Entity);

			// An Entity with no factory type opens nothing.
			if (factoryType == null)
				return;

			// The parent value is passed only for elements that have a parent, so the popup list
			// is filtered by it.
			await NavigationDelegate.PushPopupAsync("BraraNor.View.MultiItemSelectPage",
				new MultiItemSelectViewModel(factoryType, SelectedItems,
				Label, parentId != null ? parentSelectedValueId : null, !IsRequired, OnSelectedItemsChanged));
		}

		private void OnSelectedItemsChanged(List<MultiSelectItem> items)
		{
			SelectedItems = items;
		}

		/// <summary>
		/// When the parent changes, this element hides if the parent was cleared (ValueId 0 or
		/// less) and clears its selection. The new parent id is kept for filtering the next
		/// list.
		/// </summary>
		private void OnValuePickerValueChanged(object sender, ValuePickerValueChangedEventArgs e)
		{
			if (e.ElementId == parentId)
			{
				IsVisible = e.ValueId > 0;
				//clear our stored values
				SelectedItems = null;

				//update our parent selected value id
				parentSelectedValueId = e.ValueId.ToString();
			}
		}

		public object GetFormResponse()
		{
			// Returns the numeric Id of each item, not its Identifier; no selection gives null.
			return SelectedItems == null ? null : SelectedItems.Select(i => i.Id).ToArray();
		}

		private void LoadResponse(GarnoTecMultiSelectListResponse response)
		{
			if (response == null)
				return;

			var items = response.ToMultiSelectItems(Sl);
			SelectedItems = items;
		}
	}
}
