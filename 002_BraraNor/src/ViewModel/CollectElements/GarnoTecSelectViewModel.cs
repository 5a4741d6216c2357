/*
 * A single-select form element whose choices come from a popup list filtered by a parent element's
 * value, and which can be a parent to other elements. The constructor shows a saved item again and
 * listens on the shared dispatcher. A pick from SimpleItemSelectPage stores the item and raises
 * ValuePickerValueChanged, so dependent elements clear and refilter. When its own parent changes,
 * it hides if the parent value is 0 or less, clears its value and keeps the new parent id.
 */
using System;
using System.Threading.Tasks;
using BraraNor.Delegates;
using BraraNor.Events;
using BraraNor.Model.Collect;
using BraraNor.Model.Collect.Elements;
using BraraNor.Model.Collect.Responses;

namespace BraraNor.ViewModel.CollectElements
{
	public class GarnoTecSelectViewModel : ValuePickerViewModel, IElementViewModel
	{
		private readonly string parentId;
		/// <summary>
		/// The Identifier of the current item, passed to the popup to mark it as chosen.
		/// </summary>
		private string selectedItemId;
		private string parentSelectedValueId;

		public GarnoTecSelectViewModel(GarnoTecSelectElement element, GarnoTecSingleSelectListResponse response, INavigationDelegate navigationDelegate, string parentSelectedValueId)
			: base(element.Label, null, 0, element.IsRequired(), null, string.IsNullOrEmpty(element.ParentId) || !string.IsNullOrEmpty(parentSelectedValueId), null)
		{
			Id = element.ElementId;
			Entity = element.Entity;
			parentId = element.ParentId;
			this.parentSelectedValueId = parentSelectedValueId;
			Command = GetCommand(ShowItemListAsync);
			NavigationDelegate = navigationDelegate;
			DispatcherService.Instance.ValuePickerValueChangedEvent += OnValuePickerValueChanged;
			LoadResponse(response);
		}

		public string Entity { get; private set; }
		public string Id { get; private set; }
		public string InputControl
		{
			get
			{
				return "snt_select";
			}
		}

		public object GetFormResponse()
		{
			// ValueId 0 or less means nothing is chosen and gives null; ValueId 12 gives 12.
			return ValueId > 0 ? (int?)ValueId : null;
		}

		private void OnValuePickerValueChanged(object sender, ValuePickerValueChangedEventArgs e)
		{
			if (e.ElementId == parentId)
			{
				IsVisible = e.ValueId > 0;
				//clear our stored values
				ValueId = 0;
				Value = null;

				//update our parent selected value id
				parentSelectedValueId = e.ValueId.ToString();
			}
		}

		private void OnItemSelected(MultiSelectItem item)
		{
			selectedItemId = item.Identifier;
			ValueId = item.Id;
			Value = item.DisplayValue;
			// Raised after the fields are set, so listeners that match this Id against their
			// parentId read the new ValueId.
			DispatcherService.Instance.InvokeValuePickerValueChanged(this, new ValuePickerValueChangedEventArgs(Id, ValueId, Value));
		}

		private async Task ShowItemListAsync()
		{
			string factoryType = GarnoTecEntityType.ConvertToFactoryType(Entity);

			if (factoryType == null)
				return;

			await NavigationDelegate.PushPopupAsync("BraraNor.View.SimpleItemSelectPage",
				new SimpleItemSelectViewModel(factoryType, selectedItemId,
				Label, parentId != null ? parentSelectedValueId : null, !IsRequired, OnItemSelected, null, PopupSizeMode.Full));
		}

		#region Helper methods
		private void LoadResponse(GarnoTecSingleSelectListResponse response)
		{
			if (response == null)
				return;

			//load item
			var item = response.ToMultiSelectItem(Sl);
			//set identifier
			selectedItemId = item?.Identifier;
			//set displayvalue
			Value = item?.DisplayValue;
			//set value id
			ValueId = item != null ? item.Id : 0;
		}
		#endregion
	}
}
