/*
 * Keeps a list of label/value rows for a display table. Each row is shown only when both its label
 * and its value are non-empty.
 */
using System.Collections.ObjectModel;

namespace BraraNor.ViewModel.CustomControls
{
	public class ValueDisplayTableViewModel
	{
		private Collection<ValueDisplayViewModel> _ValueDisplayViewModels;
		public Collection<ValueDisplayViewModel> ValueDisplayViewModels
		{
			get
			{
				// Created on first read, so it is never null; there is no setter, so callers fill
				// it in place.
				return _ValueDisplayViewModels ?? (_ValueDisplayViewModels = new Collection<ValueDisplayViewModel>());
			}
		}
	}

	public class ValueDisplayViewModel : BaseViewModel
	{
		public string Label { get; private set; }
		public string Value { get; private set; }
		public bool IsVisible {
			get {
				// Label "Status" with value "" is hidden.
				return !string.IsNullOrEmpty(Label) && !string.IsNullOrEmpty(Value);
			}
		}

		public bool SeparatorVisible { get; set; }

		/// <summary>
		/// Leaves Label and Value null, so the row is hidden.
		/// </summary>
		public ValueDisplayViewModel()
		{
		}

		public ValueDisplayViewModel(string label, string value, bool separatorVisible = true)
		{
			this.Label = label;
			this.Value = value;
			SeparatorVisible = separatorVisible;
		}
	}
}
