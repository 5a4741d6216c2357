/*
 * Keeps the observed and corrected photos of an observation. LoadPhotos fills both from stored
 * photos, reading the preview bytes from storage. The Change methods open a photo options popup
 * (or a full view for a stored read-only photo), and its callback replaces or clears the photo.
 * UpdatePhoto places an edited photo by its Corrected flag. The observed photo spans three columns
 * unless CorrectedPickerViewModel reports a correction, and Update must be called when that
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BraraNor.Delegates;
using BraraNor.Model;
using BraraNor.Services;
using BraraNor.Services.Abstraction;
using Xamarin.Forms;
using BraraNor.Interfaces;

namespace BraraNor.ViewModel.CustomControls
{
	public class ObservationPhotoPickerViewModel : BaseViewModel, IPhotoAnnotateDelegate
	{
		/// <summary>
		/// Used to look up the label for corrected photos for each inspection type.
		/// </summary>
		private readonly int InspectionTypeId;

		#region Properties ------------------------------
		public bool ObservedPhotoReadOnly { get; private set; }

		public string ObservedPhotoText
		{
			get
			{
				return String.Format("{0} {1}", LabelService.Instance.GetLabel("Observed"), LabelService.Instance.GetLabel("Photo"));
			}
		}

		public string CorrectedPhotoText
		{
			get
			{
				return String.Format("{0} {1}", LabelService.Instance.GetLabel("Gen.Corrected", InspectionTypeId), LabelService.Instance.GetLabel("Photo"));
			}
		}

		public CorrectedPickerViewModel CorrectedPickerViewModel { get; set; }

		public void Update()
		{
			// ObservedPhotoColumnSpan depends on CorrectedPickerViewModel, which raises nothing
			// here, so callers refresh it through Update.
			NotifyPropertyChanged("ObservedPhotoColumnSpan");
		}

		public int ObservedPhotoColumnSpan
		{
			get
			{
				// A correction leaves room for the corrected photo by shrinking the observed one
				// from 3 columns to 1.
				return CorrectedPickerViewModel.IsCorrected ? 1 : 3;
			}
		}

		private PhotoViewModel _ObservedPhoto;
		public PhotoViewModel ObservedPhoto
		{
			get
			{
				return _ObservedPhoto;
			}
			set
			{
				_ObservedPhoto = value;
				NotifyPropertyChanged("ObservedPhoto");
			}
		}

		private PhotoViewModel _CorrectedPhoto;
		public PhotoViewModel CorrectedPhoto
		{
			get
			{
				return _CorrectedPhoto;
			}
			set
			{
				_CorrectedPhoto = value;
				NotifyPropertyChanged("CorrectedPhoto");
			}
		}
		#endregion

		public ObservationPhotoPickerViewModel(CorrectedPickerViewModel correctedPickerViewModel, int inspectionTypeId, INavigationDelegate navDelegate, bool observedPhotoReadOnly = false)
		{
			CorrectedPickerViewModel = correctedPickerViewModel;
			InspectionTypeId = inspectionTypeId;
			NavigationDelegate = navDelegate;
			ObservedPhotoReadOnly = observedPhotoReadOnly;
		}

		/// <summary>
		/// Shows stored photos: the first not corrected as the observed photo, the first corrected as
		/// the corrected photo.
		/// </summary>
		public void LoadPhotos(List<Photo> photos)
		{
			// photos must not be null. Only the first photo of each kind is shown, and a kind with
			// no photo gives null.
			ObservedPhoto = ToPhotoViewModel(photos.FirstOrDefault(p => !p.corrected));
			CorrectedPhoto = ToPhotoViewModel(photos.FirstOrDefault(p => p.corrected));
		}

		/// <summary>
		/// A stored photo with the bytes of its local file (the reduced copy when there is one).
		/// </summary>
		private static PhotoViewModel ToPhotoViewModel(Photo photo)
		{
			if (photo == null)
			{
				return null;
			}
			// The reduced copy is preferred for the preview, while FileNameFullRes keeps the
			// full-resolution path.
			var path = photo.imageReducedResLocalPath ?? photo.imageFullResLocalPath;
			return new PhotoViewModel
			{
				Id = photo.Id,
				PreviewBytes = path != null ? ServiceLocator.Current.Get<IStorageService>().GetFromPhotoFolder(path) : null,
				Corrected = photo.corrected,
				FileNameFullRes = photo.imageFullResLocalPath
			};
		}

		/// <summary>
		/// Places the edited photo by its Corrected flag, so a photo must carry the right flag to
		/// land in the corrected slot.
		/// </summary>
		public void UpdatePhoto(object sender, EditPhotoEventArgs e)
		{
			if(e.EditPhoto.Corrected)
				CorrectedPhoto = e.EditPhoto;
			else
				ObservedPhoto = e.EditPhoto;
		}

		public async Task ChangeObservedPhoto()
		{
			// A read-only photo with an Id opens the full view page instead of the options popup.
			if (ObservedPhotoReadOnly && ObservedPhoto?.Id != null)
			{
				PhotoViewViewModel viewModel = new PhotoViewViewModel(ObservedPhoto, "Observed Photo");
				await NavigationDelegate.PushModalAsync("BraraNor.View.PhotoViewPage", viewModel);
			}
			else if (!ObservedPhotoReadOnly || (ObservedPhoto?.PreviewBytes != null && ObservedPhoto.PreviewBytes.Length > 0))
			{
				// A read-only photo with no Id and no preview bytes opens nothing. The mode is
				// ViewOnly when read-only, EditExisting when a photo exists, and TakeNewPhoto otherwise.
				PhotoOptionsViewModel viewModel = new PhotoOptionsViewModel((async (result) =>
				{
					// A null result, such as a deleted photo, clears the observed photo.
					if (result != null)
						ObservedPhoto = (PhotoViewModel)result;
					else
						ObservedPhoto = null;
				}), ObservedPhotoText, ObservedPhoto, ObservedPhotoReadOnly ? PhotoOptionsViewModelMode.ViewOnly : (ObservedPhoto != null ? PhotoOptionsViewModelMode.EditExisting : PhotoOptionsViewModelMode.TakeNewPhoto), this);

				await NavigationDelegate.PushPopupAsync("BraraNor.View.PhotoOptionsPopupPage", viewModel);
			}

		}

		public async Task ChangeCorrectedPhoto()
		{
			// There is no read-only check here, so the corrected photo can always be taken or
			// edited.
			PhotoOptionsViewModel viewModel = new PhotoOptionsViewModel((async (result) =>
			{
				if (result != null)
				{
					CorrectedPhoto = (PhotoViewModel)result;
					// The flag is set on the result, so later UpdatePhoto calls place it in the
					// corrected slot.
					CorrectedPhoto.Corrected = true;
				}
				else
					CorrectedPhoto = null;
			}), CorrectedPhotoText, CorrectedPhoto, CorrectedPhoto != null ? PhotoOptionsViewModelMode.EditExisting : PhotoOptionsViewModelMode.TakeNewPhoto, this);

			await NavigationDelegate.PushPopupAsync("BraraNor.View.PhotoOptionsPopupPage", viewModel);
		}
	}
}
