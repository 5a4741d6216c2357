/*
 * Tests the observation details view model in process, without a device. It checks which required
 * fields are reported for unsafe and safe observations, that an unsaved draft kept by the state
 * service is offered again only to the same observation, and that saving, replacing and removing a
 * photo keeps the photo table and folder in step. Seed loads zone settings and writes the rows the
 * tests need, keeping their ids in fields. NewUnsafe gives an unsaved unsafe observation opened
 * from a stored state, and SavedSafeObservation gives a safe one already in the database.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Model;
using Setting = BraraNor.ServiceModel.Setting;
using BraraNor.Services;
using BraraNor.Tests.Core;
using BraraNor.Utility;
using BraraNor.ViewModel;
using BraraNor.ViewModel.Enumerations;
using Xunit;

namespace BraraNor.Tests.Observations
{
    /// <summary>
    /// What the observation details ask for before a save, and the draft they keep until then.
    /// </summary>
    public class ObservationRulesTests
    {
        /// <summary>
        /// Ids returned by the providers' Save calls in Seed. The tests and helpers read them, so
        /// they are valid only after Seed has run.
        /// </summary>
        private int inspectionId, categoryId, companyId, lowId, rushingId;

        [Fact]
        public async Task Unsafe_NeedsContractorSeverity_AndWhatTheZoneRequires_CorrectedByOnlyOnceCorrected()
        {
            await Seed();
            var details = await NewUnsafe();
            // An id of 0 leaves the contractor unchosen, so it becomes the first of the four
            // missing labels.
            details.Contractor.ValueId = 0;

            // The order of the labels is checked too: contractor, comments, severity, antecedent.
            Assert.Equal(new[] { details.Contractor.Label, details.Comments.Label, details.Severity.Label, details.Antecedent.Label }, details.MissingRequiredFields());

            details.Contractor.ValueId = companyId;
            details.Comments.Value = "Loose guard rail";
            details.Severity.ValueId = lowId;
            details.Antecedent.SelectedItems = new[] { new MultiSelectItem(rushingId, "Rushing") };
            Assert.Empty(details.MissingRequiredFields());

            // Marking the observation corrected adds corrected-by, because Seed set
            // isCorrectedByRequired to true.
            details.CorrectedPickerViewModel.IsCorrected = true;
            Assert.Equal(new[] { details.CorrectedBy.Label }, details.MissingRequiredFields());
        }

        [Theory]
        [InlineData("3", false)]
        [InlineData("501", true)]
        public async Task Safe_NeedsOnlyAContractor_AndACountFromOneToTheZonesMaximum(string count, bool refused)
        {
            await Seed();
            var details = new ObservationDetailsViewModel(ServiceLocator.Current, inspectionId, ObservationType.Safe, SavedSafeObservation(), null, null);
            await details.LoadAsync();

            details.Count.Value = count;

            // A count of 3 lies within 1 to 500, while 501 is over the limit. In that case only
            // the count's label, with its range, is returned.
            Assert.Equal(refused ? new[] { "Count (1 - 500)" } : new string[0], details.MissingRequiredFields());
        }

        [Fact]
        public async Task UnsavedValues_AreOfferedAgain_ForTheSameObservationOnly()
        {
            await Seed();
            var details = await NewUnsafe();
            details.Comments.Value = "Loose guard rail";
            details.Severity.ValueId = lowId;
            details.Severity.Value = "Low";
            details.Antecedent.SelectedItems = new[] { new MultiSelectItem(rushingId, "Rushing") };
            details.DueDate.NullDateSelected = false;
            details.DueDate.SelectedDate = new DateTime(2027, 1, 15);

            // At the next start the inspections page finds the state and opens the page again.
            var state = StateService.Instance.GetObservationDetailsState();
            Assert.Equal(categoryId, state.CategoryId);
            // Safe or unsafe is rebuilt from the stored flag, and the stored inspection and
            // observation ids are passed on.
            var again = new ObservationDetailsViewModel(ServiceLocator.Current, state.InspectionId, state.Safe ? ObservationType.Safe : ObservationType.Unsafe, state.ObservationId, null, null);
            await again.LoadAsync();

            Assert.Equal("Loose guard rail", again.Comments.Value);
            // The severity comes back with both its shown text and its id.
            Assert.Equal(("Low", lowId), (again.Severity.Value, again.Severity.ValueId));
            Assert.Equal(new[] { rushingId }, again.Antecedent.SelectedItems.Select(i => i.Id));
            Assert.Equal(new DateTime(2027, 1, 15), again.DueDate.SelectedDateTime);

            // Another observation opened meanwhile starts from what is stored.
            var other = new ObservationDetailsViewModel(ServiceLocator.Current, inspectionId, ObservationType.Safe, SavedSafeObservation(), null, null);
            await other.LoadAsync();
            Assert.True(string.IsNullOrEmpty(other.Comments.Value));
        }

        [Fact]
        public async Task SavedPhoto_Replaced_IsStoredOnceWithItsCopies_Removed_LeavesNoRowAndNoFile()
        {
            await Seed();
            var id = SavedSafeObservation();
            // The folder must hold nothing but this observation's files for the file count below
            // to match.
            var folder = new BraraNor.Shared.Storage().PhotoDirectoryPath;
            await SavePhoto(id, new byte[] { 1 });
            // The second save replaces the first photo: one row remains, and it holds the new
            // bytes.
            await SavePhoto(id, new byte[] { 2 });
            using (var db = ServiceLocator.Current.Get<IPhotoProvider>(true))
            {
                var stored = db.SelectByObservationId(id).Single();
                Assert.Equal(new byte[] { 2 }, File.ReadAllBytes(Path.Combine(folder, stored.imageFullResLocalPath)));
                // The folder holds exactly the row's full, reduced and thumbnail files, so the
                // replaced photo left no files behind.
                Assert.Equal(new[] { stored.imageFullResLocalPath, stored.imageReducedResLocalPath, stored.imageThumbnailLocalPath }.OrderBy(n => n),
                    Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n));
            }

            // Saving with no photo removes both the row and every file.
            await SavePhoto(id, null);
            using (var db = ServiceLocator.Current.Get<IPhotoProvider>(true))
            {
                Assert.Empty(db.SelectByObservationId(id));
            }
            Assert.Empty(Directory.GetFiles(folder));
        }

        /// <summary>
        /// Opens the saved observation, puts the photo on it (none: removes it) and saves.
        /// </summary>
        private async Task SavePhoto(int observationId, byte[] photo)
        {
            var details = new ObservationDetailsViewModel(ServiceLocator.Current, inspectionId, ObservationType.Safe, observationId, new TestNavigation(), null);
            await details.LoadAsync();
            // Null clears the picked photo. Otherwise the bytes go in as the preview of a new
            // photo view model.
            details.ObservationPhotoPickerViewModel.ObservedPhoto = photo == null ? null : new PhotoViewModel { PreviewBytes = photo };
            await details.Save();
        }

        /// <summary>
        /// A fresh install holding a safety inspection, one category, a contractor and the values
        /// of the severity and antecedent lists; the zone requires comments on unsafe observations,
        /// an antecedent and who corrected it.
        /// </summary>
        private async Task Seed()
        {
            TestApp.Start();
            await ZoneSettings.Instance.LoadFromWebResponse(new[]
            {
                new Setting { code = "isCommentRequiredForUnsafe", value = "True" },
                new Setting { code = "Enable.Antecedent", value = "True" },
                new Setting { code = "isAntecedentRequired", value = "True" },
                new Setting { code = "isCorrectedByRequired", value = "True" },
            });
            using (var db = ServiceLocator.Current.Get<IInspectionTypeProvider>(true))
            {
                db.Save(new InspectionType(7, "SAFETY", 1, "Safety"));
            }
            using (var db = ServiceLocator.Current.Get<ICategoryProvider>(true))
            {
                categoryId = db.Save(new Category { Id = 70, InspectionTypeIdFK = 7, Label = "Guard rails" });
            }
            using (var db = ServiceLocator.Current.Get<ICompanyProvider>(true))
            {
                companyId = db.Save(new Company(501, "Apex Electrical", true, null));
            }
            using (var db = ServiceLocator.Current.Get<IInspectionProvider>(true))
            {
                inspectionId = db.Save(new Inspection(1, null, DateTime.Now, 101, new int[0], false, new string[0], null, null));
            }
            using (var db = ServiceLocator.Current.Get<IDataDictionaryValueProvider>(true))
            {
                // Both values belong to the SAFETY type. Their ids are what the severity and
                // antecedent pickers take.
                lowId = db.Save(new DataDictionaryValue("LOW", 1, "Low", "SEVERITY", "SAFETY"));
                rushingId = db.Save(new DataDictionaryValue("RUSHING", 1, "Rushing", "SAFETY_ANTECEDENT", "SAFETY"));
            }
        }

        /// <summary>
        /// Unsafe on the checklist: it keeps the category in the state and opens the details.
        /// </summary>
        private async Task<ObservationDetailsViewModel> NewUnsafe()
        {
            // The state is set before the view model is built, so LoadAsync finds the category the
            // observation belongs to.
            StateService.Instance.SetObservationDetailsState(new ObservationState { InspectionId = inspectionId, CategoryId = categoryId });
            var details = new ObservationDetailsViewModel(ServiceLocator.Current, inspectionId, ObservationType.Unsafe, null, null, null);
            await details.LoadAsync();
            return details;
        }

        private int SavedSafeObservation()
        {
            using (var db = ServiceLocator.Current.Get<IObservationProvider>(true))
            {
                // A count of 1 lies inside the range that the safe-count test checks, and the
                // contractor is already set.
                return db.Save(new Observation { InspectionIdFK = inspectionId, CategoryIdFK = categoryId, CompanyIdFK = companyId, Count = 1 });
            }
        }
    }
}
