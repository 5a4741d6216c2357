using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Delegates;
using BraraNor.Events;
using BraraNor.Model;
using BraraNor.Services;
using BraraNor.Services.Abstraction;
using BraraNor.Utility;
using Xamarin.Forms;

namespace BraraNor.ViewModel
{
    /// <summary>
    /// The contractor picker: the project's contractors, or one contractor's contacts, with search and
    /// the observation counts of the inspection. Associate offers the others on the phone and adds the
    /// chosen one to the project; Add makes a new one on the phone, sent at the next sync. A picked
    /// contact is an item of type Contact whose Id is the contact's local id.
    /// </summary>
    public class ContractorSelectViewModel : SimpleItemSelectViewModel
    {
        private readonly int projectId;
        private readonly int? inspectionId;
        private ContractorSelectMode mode;
        private int companyId;
        private bool showObservationCounts;
        private bool loadingCounts;
        private bool isLandscape;
        private MultiSelectItem contactsOf;

        /// <param name="companyId">For the contact modes, the contractor whose contacts are listed.</param>
        /// <param name="inspectionId">The inspection whose observations are counted; null hides the counts switch.</param>
        public ContractorSelectViewModel(ContractorSelectMode mode, int projectId, int companyId, int? inspectionId,
            string itemSelectedId, string title, Action<MultiSelectItem> action)
            : base(IsContactMode(mode) ? "Contact" : "Contractor", itemSelectedId, title, projectId.ToString(), false, action)
        {
            this.mode = mode;
            this.projectId = projectId;
            this.companyId = companyId;
            this.inspectionId = inspectionId;
            showObservationCounts = CanSetObservationCountMode && SettingsService.Instance.ShowContractorObservationCounts;
            AddContractorCommand = GetCommand(AddAsync);
            AssociateCommand = GetCommand(AssociateAsync);
            PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(FilteredItems))
                {
                    NotifyPropertyChanged(nameof(IsEmptyList));
                }
            };
        }

        public ICommand AddContractorCommand { get; }

        public ICommand AssociateCommand { get; }

        public bool IsSelectingCompany => !IsContactMode(mode);

        public bool CanSetObservationCountMode => inspectionId.HasValue;

        /// <summary>
        /// The choice is kept in the settings for the next time the picker opens.
        /// </summary>
        public bool ShowObservationCounts
        {
            get => showObservationCounts;
            set
            {
                if (showObservationCounts != value)
                {
                    showObservationCounts = value;
                    SettingsService.Instance.ShowContractorObservationCounts = value;
                    NotifyPropertyChanged("ShowObservationCounts");
                    UpdateCounts(UnfilteredItems);
                }
            }
        }

        public bool LoadingCounts
        {
            get => loadingCounts;
            set
            {
                loadingCounts = value;
                NotifyPropertyChanged("LoadingCounts");
            }
        }

        public bool IsEmptyList => FilteredItems.Count == 0;

        public string NoItemFoundText => $"No {(IsSelectingCompany ? LabelService.Instance.LabelContractors() : LabelService.Instance.LabelContacts())} found";

        public string TitleAdd => $"Add {ItemLabel}";

        public string TitleAssociate => $"Associate {ItemLabel}";

        public bool AllowAdd => !IsAssociating && (IsSelectingCompany ? ZoneSettings.Instance.IsAllowAddContractor : ZoneSettings.Instance.IsAllowAddContact);

        public bool AllowAssociate => !IsAssociating && Project() != null;

        public bool IsBottomButtonVisible => AllowAdd || AllowAssociate;

        public bool IsLandscape
        {
            get => isLandscape;
            set
            {
                isLandscape = value;
                NotifyPropertyChanged("IsLandscape");
                NotifyPropertyChanged("IsPhoneAndLandscape");
            }
        }

        public bool IsPhoneAndLandscape => IsLandscape && Device.Idiom == TargetIdiom.Phone;

        private bool IsAssociating => mode == ContractorSelectMode.CONTRACTOR_ASSOCIATE || mode == ContractorSelectMode.CONTACT_ASSOCIATE;

        private string ItemLabel => IsSelectingCompany ? LabelService.Instance.LabelContractor() : LabelService.Instance.LabelContact();

        private static bool IsContactMode(ContractorSelectMode mode) => mode == ContractorSelectMode.CONTACT_SELECT || mode == ContractorSelectMode.CONTACT_ASSOCIATE;

        /// <summary>
        /// A sync may change the contractors, so the list reloads after one.
        /// </summary>
        public void RegisterEvents()
        {
            DispatcherService.Instance.SyncEvent += OnSync;
        }

        public void UnregisterEvents()
        {
            DispatcherService.Instance.SyncEvent -= OnSync;
        }

        private void OnSync(object sender, EventArgs e) => LoadSelectableItems();

        /// <summary>
        /// The row's contact icon: the list shows that contractor's contacts. Nothing happens when the
        /// zone does not let contacts be chosen.
        /// </summary>
        public Task SwitchToContact(string identifier)
        {
            if (ZoneSettings.Instance.IsAllowSelectContact)
            {
                companyId = int.Parse(identifier);
                contactsOf = UnfilteredItems.FirstOrDefault(i => i.Identifier == identifier);
                ItemSelectedId = null;
                SwitchMode(ContractorSelectMode.CONTACT_SELECT);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Opens the selector for a contractor field, or in a contact mode for its contact field. A
        /// contact chosen through a contractor row's contact icon sets that contractor too; a chosen
        /// contractor clears the contact. A contact shows by its full name.
        /// </summary>
        public static Task Open(INavigationDelegate navigation, ContractorSelectMode mode, int projectId, int? inspectionId,
            ValuePickerViewModel contractor, ValuePickerViewModel contact, Action changed = null)
        {
            var picker = IsContactMode(mode) ? contact : contractor;
            ContractorSelectViewModel vm = null;
            vm = new ContractorSelectViewModel(mode, projectId, contractor.ValueId, inspectionId, picker.ValueId.ToString(), picker.Label, item =>
            {
                var isContact = item?.ItemType == MultiSelectItemType.Contact;
                var company = isContact ? vm.contactsOf : item;
                if (company != null)
                {
                    contractor.ValueId = company.Id;
                    contractor.Value = company.DisplayValue;
                }
                if (contact != null)
                {
                    contact.ValueId = isContact ? item.Id : 0;
                    using (var db = ServiceLocator.Current.Get<IContactProvider>(true))
                    {
                        contact.Value = isContact ? db.SelectById(item.Id)?.FullName : null;
                    }
                }
                changed?.Invoke();
            });
            return navigation.PushPopupAsync("BraraNor.View.ContractorSelectPage", vm, navigation);
        }

        private Task AssociateAsync()
        {
            SwitchMode(IsSelectingCompany ? ContractorSelectMode.CONTRACTOR_ASSOCIATE : ContractorSelectMode.CONTACT_ASSOCIATE);
            return Task.CompletedTask;
        }

        private void SwitchMode(ContractorSelectMode newMode)
        {
            mode = newMode;
            SearchText = null;
            foreach (var name in new[] { "IsSelectingCompany", "NoItemFoundText", "TitleAdd", "TitleAssociate", "AllowAdd", "AllowAssociate", "IsBottomButtonVisible" })
            {
                NotifyPropertyChanged(name);
            }
            LoadSelectableItems();
        }

        /// <summary>
        /// The project's contractors or the contractor's contacts (all of them when there is no
        /// project), or, when associating, those the project does not have yet.
        /// </summary>
        protected override void LoadSelectableItems()
        {
            var project = Project();
            List<MultiSelectItem> items;
            if (IsSelectingCompany)
            {
                using (var db = serviceLocator.Get<ICompanyProvider>(true))
                {
                    items = db.SelectAll().Where(c => project == null || project.observableCompanyFK?.Contains(c.Id) == !IsAssociating)
                        .OrderBy(c => c.Name).Select(c => c.ToMultiSelectItem(false)).ToList();
                }
                items.ForEach(i => i.SecondaryButtonEnabled = ZoneSettings.Instance.IsAllowSelectContact);
            }
            else
            {
                using (var db = serviceLocator.Get<IContactProvider>(true))
                {
                    items = db.SelectByCompanyId(companyId).Where(c => project == null || project.observableContactFK?.Contains(c.Id) == !IsAssociating)
                        .OrderBy(c => c.LastName).ThenBy(c => c.FirstName).Select(c => c.ToMultiSelectItem(false)).ToList();
                }
                items.ForEach(i => i.ItemType = MultiSelectItemType.Contact);
            }
            DisplaySelectableItems(items);
            UpdateCounts(items);
        }

        /// <summary>
        /// Each row's detail is the number of observations of the inspection recorded for it.
        /// </summary>
        private async void UpdateCounts(List<MultiSelectItem> items)
        {
            if (!ShowObservationCounts || !CanSetObservationCountMode)
            {
                items.ForEach(i => i.DetailText = null);
                return;
            }
            LoadingCounts = true;
            bool contacts = !IsSelectingCompany;
            var counts = await Task.Run(() =>
            {
                using (var db = serviceLocator.Get<IObservationProvider>(true))
                {
                    return db.SelectByInspectionId(inspectionId.Value)
                        .GroupBy(o => contacts ? o.ContactIdFK ?? 0 : o.CompanyIdFK)
                        .ToDictionary(g => g.Key, g => g.Sum(o => o.Count));
                }
            });
            serviceLocator.Get<IThreadService>().RunOnMainThread(() =>
            {
                items.ForEach(i => i.DetailText = (counts.TryGetValue(i.Id, out var count) ? count : 0).ToString());
                LoadingCounts = false;
            });
        }

        /// <summary>
        /// An associated contractor or contact joins the project's list before it is handed on.
        /// </summary>
        public override async Task<bool> ActionAndClose()
        {
            var project = Project();
            if (IsAssociating && SelectedItem != null && project != null)
            {
                AddToProject(project, SelectedItem.Id);
            }
            return await base.ActionAndClose();
        }

        private Task AddAsync()
        {
            if (IsSelectingCompany)
            {
                return NavigationDelegate.PushPopupAsync("BraraNor.View.CompanyCreatePage", new CompanyCreateViewModel(CreateCompanyAsync), NavigationDelegate);
            }
            return NavigationDelegate.PushPopupAsync("BraraNor.View.ContactCreatePage", new ContactCreateViewModel(CreateContactAsync), NavigationDelegate);
        }

        /// <summary>
        /// The new contractor is kept unreconciled under a fresh uuid until a sync gives it a server
        /// id; it joins the project and shows in the list, chosen.
        /// </summary>
        private async Task CreateCompanyAsync(string name)
        {
            int id;
            using (var db = serviceLocator.Get<ICompanyProvider>(true))
            {
                id = db.Save(new Company(null, name.Trim(), false, Guid.NewGuid().ToString()));
            }
            await Created(id);
        }

        private async Task CreateContactAsync(string firstName, string lastName)
        {
            int id;
            using (var db = serviceLocator.Get<IContactProvider>(true))
            {
                id = db.Save(new Contact(null, companyId, firstName.Trim(), lastName.Trim(), false, Guid.NewGuid().ToString()));
            }
            await Created(id);
        }

        private async Task Created(int id)
        {
            var project = Project();
            if (project != null)
            {
                AddToProject(project, id);
            }
            await NavigationDelegate.PopPopupAsync();
            ItemSelectedId = id.ToString();
            SearchText = null;
            LoadSelectableItems();
        }

        private void AddToProject(Project project, int id)
        {
            if (IsSelectingCompany)
            {
                project.observableCompanyFK = (project.observableCompanyFK ?? new int[0]).Concat(new[] { id }).ToArray();
            }
            else
            {
                project.observableContactFK = (project.observableContactFK ?? new int[0]).Concat(new[] { id }).ToArray();
            }
            using (var db = serviceLocator.Get<IProjectProvider>(true))
            {
                db.Save(project);
            }
        }

        private Project Project()
        {
            using (var db = serviceLocator.Get<IProjectProvider>(true))
            {
                return db.SelectById(projectId);
            }
        }
    }
}
