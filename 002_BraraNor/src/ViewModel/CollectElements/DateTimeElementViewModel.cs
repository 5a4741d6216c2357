namespace BraraNor.ViewModel.CollectElements
{
	public class DateTimeElementViewModel : DateTimePickerViewModel, IElementViewModel
	{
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
