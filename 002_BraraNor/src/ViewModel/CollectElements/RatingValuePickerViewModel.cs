/*
 * A rating element built on the single-select list that also feeds a score. At construction and on
 * each pick, it records its rating, Max and Weight in the shared ScoreElementChildrenValue under
 * its element id. It then raises ScoreElementChildValueChanged so score elements recalculate.
 */
using BraraNor.Delegates;
using BraraNor.Events;
using BraraNor.Model.Collect.Elements;
using BraraNor.Model.Collect.Responses;

namespace BraraNor.ViewModel.CollectElements
{
	public class RatingValuePickerViewModel : SingleSelectListViewModel
	{
		private string rating;
		private readonly string id;
		private readonly RatingElement ratingElement;
		private readonly ScoreElementChildrenValue scoreElementChildrenValue;

		public RatingValuePickerViewModel(RatingElement ratingElement, RatingResponse response, INavigationDelegate navigationDelegate, ScoreElementChildrenValue scoreElementChildrenValue) : base(ratingElement, response, navigationDelegate)
		{
			rating = response?.Value;
			id = ratingElement.ElementId;
			this.ratingElement = ratingElement;
			this.scoreElementChildrenValue = scoreElementChildrenValue;
			// Recording the saved rating at construction lets the score include it before any new
			// pick.
			this.scoreElementChildrenValue.AddValueToDictionary(id, new ScoreElementChildrenData(rating, this.ratingElement.Max, this.ratingElement.Weight));
		}

		public string Rating
		{
			get
			{
				return rating;
			}
			set
			{
				rating = value;
				NotifyPropertyChanged("Rating");
			}
		}

		public override string InputControl
		{
			get
			{
				return "rating";
			}
		}

		public override object GetFormResponse()
		{
			return Rating;
		}

		protected override void OnItemSelected(MultiSelectItem selectedItem)
		{
			Rating = selectedItem?.Identifier;
			// The Rating setter has already set the field, and the record is written before the
			// event, so a score handler reads the new rating; a null pick records a blank rating,
			// which the score skips.
			scoreElementChildrenValue.AddValueToDictionary(id, new ScoreElementChildrenData(rating, ratingElement.Max, ratingElement.Weight));
			base.OnItemSelected(selectedItem);
			DispatcherService.Instance.InvokeScoreElementChildValueChanged(this, new ScoreElementChildValueChangedEventArgs(id));
		}
	}
}
