/*
 * View model for a category search popup. Load works on background threads in two steps: it builds
 * the recently used parent categories with their safe and unsafe observation counts, then reads
 * every category once and splits them into three in-memory sets. UpdateSearchResults filters those
 * sets by SearchText without going back to the database, cancels a search that has not yet
 * finished, and publishes the matches as up to three groups through GroupedResults. Searching
 * yields empty results until Load's second step has set supersetLoaded. Setting SelectedItem
 * records the category's use and passes it to the caller's action.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using BraraNor.DataProvider;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Logging;
using BraraNor.Model;
using BraraNor.Services;

namespace BraraNor.ViewModel
{
	public class CategorySearchViewModel : BaseViewModel
	{
		/// <summary>
		/// These three sets are assigned only by Load and are read by UpdateSearchResults. They are
		/// null until Load's second step runs, which is why searches check supersetLoaded first.
		/// </summary>
		private IEnumerable<Category> superInspTypeCategories;
		private IEnumerable<Category> superOtherInspTypeCategories;
		private IEnumerable<Category> superSubcategories;
		private bool supersetLoaded;
		private readonly int InspectionId;

		public CategorySearchViewModel(int inspectionId, int? inspectionTypeId, Action<CategorySearchResultListItemViewModel> selectAction)

		{
			// The casts are to concrete types, so a locator registration of any other
			// implementation throws InvalidCastException here.
			CategoryProvider = (CategoryProvider) ServiceLocator.Current.Get<ICategoryProvider>();
			ObservationProvider = (ObservationProvider) ServiceLocator.Current.Get<IObservationProvider>();
			InspectionTypeProvider = (InspectionTypeProvider) ServiceLocator.Current.Get<IInspectionTypeProvider>();
			UnsafeDetailsProvider = (UnsafeDetailsProvider)ServiceLocator.Current.Get<IUnsafeDetailsProvider>();
			GroupedResults = new List<CategorySearchResultGroup>();
			SelectedAction = selectAction;
			Title = string.Format("{0} {1}", LabelService.Instance.LabelCategory(), LabelService.Instance.GetLabel("Search"));
			RecentCategories = new ObservableCollection<CategorySearchResultListItemViewModel>();
			// Without an id, InspectionTypeId stays 0. The current-type set is then empty, and the
			// other set holds the parents whose InspectionTypeIdFK is not 0.
			if (inspectionTypeId.HasValue)
			{
				InspectionTypeId = inspectionTypeId.Value;
			}

			InspectionId = inspectionId;
		}

		public CategoryProvider CategoryProvider { get; set; }
		public ObservationProvider ObservationProvider { get; set; }
		public InspectionTypeProvider InspectionTypeProvider { get; set;  }
		public IUnsafeDetailsProvider UnsafeDetailsProvider { get; set; }

		public async Task Load()
		{
			//Run superset query that grabs everything, will search from the superset and avoid the db
			//Also run recent isues, this won't change.
			await Task.Run(() =>
			{
				// Counts for each recent parent are computed here on the worker thread. The
				// inspection type label is read only when InspectionTypeIdFK is above 0.
				foreach (var i in CategoryProvider.SelectRecentParentCategories(5))
				{
					var safeCnt = CategoryProvider.SelectSafeObservationCount(ObservationProvider, CategoryProvider, UnsafeDetailsProvider, i.Id, InspectionId, null, null);
					var unsafeCnt = CategoryProvider.SelectUnsafeObservationCount(ObservationProvider, CategoryProvider, UnsafeDetailsProvider, i.Id, InspectionId, null, null);

					var vm = new CategorySearchResultListItemViewModel(i.Id, i.ParentId, i.Label,
						(i.InspectionTypeIdFK > 0) ? i.InspectionType.label : string.Empty, safeCnt, unsafeCnt);

					// The bound list changes on the UI thread.
					Xamarin.Forms.Device.BeginInvokeOnMainThread(() => RecentCategories.Add(vm));
				}

				// RecentCategories is filled before this point on the UI thread, so visibility is
				// re-evaluated there against the final count.
				Xamarin.Forms.Device.BeginInvokeOnMainThread(() => NotifyPropertyChanged("RecentCategoriesVisible"));
			});

			// This step starts only after the recent list has been queued, so recent items are
			// posted to the UI before the full category read begins.
			await Task.Run(() =>
			{
				var all = CategoryProvider.SelectAll().ToArray();

				//Get the matching category groups on the current inspection type
				superInspTypeCategories = InspectionTypeId > 0 ? 
					all.Where(c => !c.ParentId.HasValue && (InspectionTypeId > 0 && c.InspectionTypeIdFK == InspectionTypeId)).ToArray() : 
					Enumerable.Empty<Category>();

				//Get the matching category groups in other inspection types. 
				superOtherInspTypeCategories = all.Where(c => !c.ParentId.HasValue && 
					(!(c.InspectionTypeIdFK == InspectionTypeId))).ToArray();
			
				//Get the subcategories
				superSubcategories = all.Where(c => c.ParentId.HasValue).ToArray();

				//Flag this non-observable member as loaded, needed in case of a search
				supersetLoaded = true;
			});
		}

		public int InspectionTypeId { get; set; }
		public Action<CategorySearchResultListItemViewModel> SelectedAction { get; set; }

		public List<CategorySearchResultGroup> GroupedResults
		{
			get { return _GroupedResults; }
			set
			{
				_GroupedResults = value;
				NotifyPropertyChanged("GroupedResults");
			}
		}
		public ObservableCollection<CategorySearchResultListItemViewModel> RecentCategories { get; set; }
		public string RecentlyUsedText => LabelService.Instance.GetLabel("RecentlyUsed");
		/// <summary>
		/// The recent list shows only while the search box is blank and at least one recent
		/// category has arrived.
		/// </summary>
		public bool RecentCategoriesVisible => string.IsNullOrWhiteSpace(SearchText) && RecentCategories.Count > 0;

		public string SearchText
		{
			get { return _SearchText; }
			set
			{
				_SearchText = value;
				// The setter notifies only at length 0 or 1, when the box switches between empty
				// and non-empty. A null value throws on Length. The setter does not start a
				// search; UpdateSearchResults must be called separately.
				if (value.Length == 0 || value.Length == 1)
					NotifyPropertyChanged("RecentCategoriesVisible");
			}
		}

		public CategorySearchResultListItemViewModel SelectedItem
		{
			get { return _SelectedItem; }
			set
			{
				_SelectedItem = value;
				// Clearing the selection only stores null. For a non-null item, a failed last-used
				// update is logged, and the selection action still runs.
				if (value != null)
				{
					//Update last used date for this category
					try
					{
						CategoryProvider.UpdateLastUsedDateForSubcategoryAndParents(value.CategoryID);
					}
					catch (Exception e)
					{
						Log.Instance.Write(e.Message);
					}
					SelectedAction.Invoke(value);
				}
			}
		}
		public string NoItemsFoundText => LabelService.Instance.GetLabel("NoItemsFoundMatchingSearch");

		public bool NoItemsFound
		{
			get { return _NoItemsFound; }
			set
			{
				_NoItemsFound = value;
				NotifyPropertyChanged("NoItemsFound");

			}
		}

		public async Task UpdateSearchResults()
		{
			//This will be accessed on multiple threads
			if (CancelSource != null)
			{
				if (SearchTask != null && !SearchTask.IsCompleted)
				{
					CancelSource.Cancel();
				}
			}
			CancelSource = new CancellationTokenSource();
			// A search needs non-empty text and a loaded superset. In every other case the shown
			// groups are cleared. A null _SearchText throws here.
			if (_SearchText.Length > 0 && supersetLoaded)
			{
				var groupedResults = new List<CategorySearchResultGroup>();

				var token = CancelSource.Token;
				SearchTask = Task.Run(() =>
				{
					// A label matches when it starts with the text or contains it right after a
					// space, so a match is the start of any word. Example: "fire" matches "Fire
					// Exit" and "Blocked fire door" but not "Campfire".
					var spaceAndLabelText = string.Format(" {0}", _SearchText);
					// The numbers 1, 2 and 3 identify the groups, which are added in that order:
					// current inspection type, other types, subcategories.
					var currentItResults = new CategorySearchResultGroup(1, $"In current {LabelService.Instance.GetLabel("Mobile.inspectiontype")}", "");
					var otherItResults = new CategorySearchResultGroup(2, $"In other {LabelService.Instance.GetLabel("Mobile.inspectiontype.plural")}", "");
					var subCatResults = new CategorySearchResultGroup(3, $"{LabelService.Instance.GetLabel("Mobile.subcategory")} matches", "");

					//In current inspectiontype
					foreach (var i in superInspTypeCategories.Where(c => c.Label.IndexOf(_SearchText, StringComparison.CurrentCultureIgnoreCase) == 0 ||
																		   c.Label.IndexOf(spaceAndLabelText, StringComparison.CurrentCultureIgnoreCase) >= 0).ToArray())
					{
						var safeCnt = CategoryProvider.SelectSafeObservationCount(ObservationProvider, CategoryProvider, UnsafeDetailsProvider,
							i.Id, InspectionId, null, null);

						var unsafeCnt = CategoryProvider.SelectUnsafeObservationCount(ObservationProvider, CategoryProvider, UnsafeDetailsProvider,
															i.Id, InspectionId, null, null);

						var vm = new CategorySearchResultListItemViewModel(i.Id, i.ParentId, i.Label,
							string.Empty, safeCnt, unsafeCnt);
						currentItResults.Add(vm);
					}

					//In other inspectiontypes
					foreach (var i in superOtherInspTypeCategories.Where(c => c.Label.IndexOf(_SearchText, StringComparison.CurrentCultureIgnoreCase) == 0 ||
																		  c.Label.IndexOf(spaceAndLabelText, StringComparison.CurrentCultureIgnoreCase) >= 0).ToArray())
					{
						var safeCnt = CategoryProvider.SelectSafeObservationCount(ObservationProvider, CategoryProvider, UnsafeDetailsProvider,
										i.Id, InspectionId, null, null);

						var unsafeCnt = CategoryProvider.SelectUnsafeObservationCount(ObservationProvider, CategoryProvider, UnsafeDetailsProvider,
															i.Id, InspectionId, null, null);

						//Nullable check
						var inspectionType = (i.InspectionTypeIdFK > 0 && i.InspectionTypeFromDb(InspectionTypeProvider) is { }) ?
							i.InspectionTypeFromDb(InspectionTypeProvider).label : string.Empty;

						var vm = new CategorySearchResultListItemViewModel(i.Id, i.ParentId, i.Label, inspectionType, safeCnt, unsafeCnt);
						otherItResults.Add(vm);
					}

					//subcategory results
					foreach (var i in superSubcategories.Where(c => c.Label.IndexOf(_SearchText, StringComparison.CurrentCultureIgnoreCase) == 0 ||
																	  c.Label.IndexOf(spaceAndLabelText, StringComparison.CurrentCultureIgnoreCase) >= 0).ToArray())
					{
						var safeCnt = CategoryProvider.SelectSafeObservationCount(ObservationProvider, CategoryProvider, UnsafeDetailsProvider,
										i.Id, InspectionId, null, null);

						var unsafeCnt = CategoryProvider.SelectUnsafeObservationCount(ObservationProvider, CategoryProvider, UnsafeDetailsProvider,
															i.Id, InspectionId, null, null);

						// The subtitle becomes "Parent, Type" when both the parent and its
						// inspection type are found, just "Parent" without a type, and empty
						// without a parent.
						var subtitle = (i.ParentId != null && i.ParentCategoryFromDb(CategoryProvider) is { }) ? i.ParentCategoryFromDb(CategoryProvider).Label : string.Empty;

						//also add the inspection type name from the parent category
						if (i.ParentCategoryFromDb(CategoryProvider) is { })
						{
							if (i.ParentCategoryFromDb(CategoryProvider).InspectionTypeFromDb(InspectionTypeProvider) is { })
							{
								subtitle =
									$"{subtitle}, {i.ParentCategoryFromDb(CategoryProvider).InspectionTypeFromDb(InspectionTypeProvider).label}";
							}
						}

						var vm = new CategorySearchResultListItemViewModel(i.Id, i.ParentId, i.Label, subtitle, safeCnt, unsafeCnt);
						subCatResults.Add(vm);
					}

					//add to groupedResults. The groupedresults list is single-object, should be safe.
					if (currentItResults.Count > 0) groupedResults.Add(currentItResults);
					if (otherItResults.Count > 0) groupedResults.Add(otherItResults);
					if (subCatResults.Count > 0) groupedResults.Add(subCatResults);
				}, token).ContinueWith(t =>
				{
					GroupedResults = groupedResults;
				}, token);
				try
				{
					await SearchTask;
				}
				catch ( TaskCanceledException )
				{
					//ignore
					await Log.Instance.Write("search task canceled");
				}
			}
			else
			{
				// Clearing replaces the list through the property setter so the view is notified.
				GroupedResults = new List<CategorySearchResultGroup>();
			}
		}

		public ICommand CancelCommand
		{
			get
			{
				return GetCommand(async () =>
				{
					await NavigationDelegate?.PopPopupAsync();
				});
			}
		}

		private List<CategorySearchResultGroup> _GroupedResults;
		private string _SearchText;
		private CategorySearchResultListItemViewModel _SelectedItem;
		private bool _NoItemsFound;
		/// <summary>
		/// These two fields carry the running search between calls, so a new call can cancel the
		/// search before it.
		/// </summary>
		private CancellationTokenSource CancelSource;
		private Task SearchTask;
	}
}
