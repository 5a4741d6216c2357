using System;
using BraraNor.Model.Collect.Elements;
using BraraNor.Model.Collect.Responses;

namespace BraraNor.ViewModel.CollectElements
{
	public class DateTimeElementViewModel : DateTimePickerViewModel, IElementViewModel
	{
		/// <summary>
		/// A saved answer is shown again; an optional element starts with no date, a required one
		/// with the current date and time.
		/// </summary>
		public DateTimeElementViewModel(DateTimeElement element, DateTimeResponse response)
		{
			Id = element.ElementId;
			IsRequired = element.IsRequired();
			Label = IsRequired ? $"{element.Label}*" : element.Label;
			TimeEnabled = true;
			NullDateEnabled = !IsRequired;
			var value = response?.Value ?? (IsRequired ? DateTime.Now : (DateTime?)null);
			NullDateSelected = value == null;
			SelectedDate = (value ?? DateTime.Today).Date;
			SelectedTime = value?.TimeOfDay ?? TimeSpan.Zero;
		}

		public string Id { get; private set; }
		public string InputControl
		{
			get
			{
				return "dateandtime";
			}
		}

		/// <summary>
		/// Returns null when no date is chosen, so an unset field sends no value.
		/// </summary>
		public object GetFormResponse()
		{
			return HasValue ? (object)SelectedDateTime : null;
		}
	}
}
