/*
 * Builds an editable form screen from a stored JSON form definition and, when reopening an entry,
 * from a stored JSON form whose responses prefill the fields. Both constructors deserialize the
 * definition. LoadCollectElements then pairs each layout entry with its element and any saved
 * response, and turns each pair into an element view model chosen by the element's InputControl
 * string. SubmitCommand runs SaveFormAsync, which reads every view model back into a typed
 * response, refuses to save while a required field is empty, writes the form JSON to formFolder
 * and calls the subclass hook CallDispather. The page is popped only after a successful save.
 */
using Newtonsoft.Json;
using BraraNor.Delegates;
using BraraNor.Model.Collect;
using BraraNor.Model.Collect.Elements;
using BraraNor.Model.Collect.Responses;
using BraraNor.Services.Abstraction;
using BraraNor.Strings.enUS;
using BraraNor.ViewModel.CollectElements;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace BraraNor.ViewModel
{
    /// <summary>
    /// Subclasses supply the title, the definition file name, the folder that holds saved forms,
    /// and CallDispather, which runs after each successful save.
    /// </summary>
    public abstract class CollectEntryViewModel : BaseViewModel
    {
        /// <summary>
        /// SaveFormAsync replaces this form's Responses, Status and ExternalUpdatedDate and then
        /// serializes the whole object, so anything else it already carries, such as its FormId, is
        /// written back unchanged.
        /// </summary>
        private readonly Form CurrentForm;
        private readonly string formFolder;

        protected abstract void CallDispather();

        /// <summary>
        /// Starts a new entry from the definition alone; an empty or missing definition text throws
        /// FileNotFoundException before anything else is built.
        /// </summary>
        protected CollectEntryViewModel(IServiceLocator serviceLocator, INavigationDelegate navigationDelegate,
            string title, string fdType, string formFolder)
            : base(serviceLocator, navigationDelegate)
        {
            // One instance per form is handed to every rating and score view model, so all of them
            // share whatever state it holds.
            var scoreElementChildrenValue = new ScoreElementChildrenValue();
            this.formFolder = formFolder;

            Title = title;
            var json = Sl.Get<IStorageService>(forceNewInstance: false)
                .GetTextFromFile("formdefinition", fdType);
            if (String.IsNullOrEmpty(json))
            {
                throw new FileNotFoundException($"Did not find a{title}form definition to load at path: JhaFormDefinition.json");
            }

            var formDefinition = JsonConvert.DeserializeObject<FormDefinition>(json);
            this.CurrentForm = new Form(formDefinition);

            FormElements = LoadCollectElements(formDefinition, scoreElementChildrenValue, this.CurrentForm);

            this.SubmitCommand = base.GetCommand(this.SubmitAsync);
        }

        /// <summary>
        /// Reopens a saved entry: the definition comes from the same "formdefinition" folder, while
        /// the Form and its earlier responses are read from listItem.FileName in formFolder. A
        /// later save writes FormId.json in that folder.
        /// </summary>
        protected CollectEntryViewModel(ListItems.CollectListItemViewModel listItem,
            IServiceLocator serviceLocator, INavigationDelegate navigationDelegate, string title, string fdType, string formFolder)
            : base(serviceLocator, navigationDelegate)
        {
            var scoreElementChildrenValue = new ScoreElementChildrenValue();

            this.formFolder = formFolder;
            Title = title;
            var storageService = serviceLocator.Get<IStorageService>(forceNewInstance: false);
            var json = storageService.GetTextFromFile("formdefinition", fdType);
            var fileJson = storageService.GetTextFromFile(formFolder, listItem.FileName);

            var formDefinition = JsonConvert.DeserializeObject<FormDefinition>(json);
            this.CurrentForm = JsonConvert.DeserializeObject<Form>(fileJson);

            FormElements = LoadCollectElements(formDefinition, scoreElementChildrenValue, this.CurrentForm);
            SubmitCommand = base.GetCommand(this.SubmitAsync);
        }

        public ICommand SubmitCommand { get; set; }

        public IElementViewModel[] FormElements { get; set; }

        /// <summary>
        /// Layout sets order and membership: the Join keeps only layout entries whose ElementId
        /// matches an element key, in Layout order. The GroupJoin with SelectMany and
        /// DefaultIfEmpty acts as a left outer join, so an element without a saved response still
        /// yields one pair whose response is a default pair with a null Value. Example: layout [a,
        /// b], elements {a, b} and responses {a} give (a, response a) and (b, default).
        /// </summary>
        private IElementViewModel[] LoadCollectElements(
            FormDefinition formDefinition,
            ScoreElementChildrenValue scoreElementChildrenValue,
            Form form = null)
        {
            var viewModels = new List<IElementViewModel>();

            var joined = formDefinition.Layout
                .Join(
                    inner: formDefinition.Elements,
                    outerKeySelector: layout => layout.ElementId,
                    innerKeySelector: element => element.Key,
                    resultSelector: (layout, element) => (layout, element)
                )
                .GroupJoin(
                    inner: form.Responses,
                    outerKeySelector: ae => ae.element.Key,
                    innerKeySelector: response => response.Key,
                    resultSelector: (a, elementResponse) => (a, elementResponse)
                )
                .SelectMany(
                    collectionSelector: a => a.elementResponse.DefaultIfEmpty(),
                    resultSelector: (a, responseOrNull) => new ElementResponsePair
                    {
                        Element = a.a.element,
                        Response = responseOrNull
                    })
                .ToArray();

            foreach (var elementResponse in joined)
            {
                var element = elementResponse.Element.Value;
                var response = elementResponse.Response.Value;

                // Each case casts with as, so a missing or mismatched response reaches the view
                // model as null; an InputControl not listed here adds no view model, and that
                // element is left out of FormElements.
                switch (element.InputControl)
                {
                    case "snt_multi_select":
                        var multiElement = element as GarnoTecMultiSelectElement;
                        // The parent value comes from the responses saved when the form was
                        // loaded, not from the parent field's current selection.
                        var parent = GetParentValue(multiElement.ParentId, joined);
                        viewModels.Add(new GarnoTecMultiSelectViewModel(
                            element as GarnoTecMultiSelectElement, response as GarnoTecMultiSelectListResponse,
                            NavigationDelegate, parent));
                        break;
                    case "snt_select":
                        var selectElement = element as GarnoTecSelectElement;
                        var selectParent = GetParentValue(selectElement.ParentId, joined);
                        viewModels.Add(new GarnoTecSelectViewModel(
                            element as GarnoTecSelectElement, response as GarnoTecSingleSelectListResponse,
                            NavigationDelegate, selectParent));
                        break;
                    case "rating":
                        viewModels.Add(new RatingValuePickerViewModel(
                            element as RatingElement, response as RatingResponse,
                            NavigationDelegate, scoreElementChildrenValue));
                        break;
                    case "singleselect":
                        viewModels.Add(new SingleSelectListViewModel(
                            (element as SingleSelectListElement), response as SingleSelectListResponse,
                            NavigationDelegate));
                        break;
                    case "textarea":
                        // Text and textarea both use TextElementViewModel and receive only the
                        // stored string, not the response object.
                        viewModels.Add(new TextElementViewModel(
                            element as TextAreaElement, (response as TextAreaResponse)?.Value,
                            NavigationDelegate));
                        break;
                    case "text":
                        viewModels.Add(new TextElementViewModel(
                            element as TextElement, (response as TextResponse)?.Value,
                            NavigationDelegate));
                        break;
                    case "dateandtime":
                        viewModels.Add(new DateTimeElementViewModel(
                            element as DateTimeElement, response as DateTimeResponse));
                        break;
                    case "multiselect":
                        viewModels.Add(new MultiPickerElementViewModel(
                            element as MultiSelectListElement, response as MultiSelectListResponse,
                                       NavigationDelegate));
                        break;
                    case "score":
                        viewModels.Add(new ScoreElementViewModel(
                            element as ScoreElement, response as ScoreResponse,
                            NavigationDelegate,
                            scoreElementChildrenValue));
                        break;
                }
            }

            return viewModels.ToArray();
        }

        /// <summary>
        /// The page is popped only when SaveFormAsync returns true; after a failed required-field
        /// check the user stays on the form with the alert shown.
        /// </summary>
        private async Task SubmitAsync()
        {
            var saved = await this.SaveFormAsync();
            if (saved)
            {
                await NavigationDelegate.PopAsync(animated: true);
            }
        }
        private async Task<bool> SaveFormAsync()
        {
            var responses = new List<IFormResponse>();
            foreach (var viewModel in FormElements)
            {
                var responseObject = viewModel.GetFormResponse();

                // The first required field with a null answer stops the whole save: the alert is
                // shown, false is returned and nothing is written.
                if (viewModel.IsRequired && responseObject == null)
                {
                    await ShowRequiredFieldsAlert();
                    return false;
                }

                IFormResponse response = null;
                // Every InputControl created on load needs a case here, because an unknown one
                // throws NotSupportedException; the GarnoTec cases also copy the view model's
                // Entity into the response.
                switch (viewModel.InputControl)
                {
                    case "dateandtime":
                        response = new DateTimeResponse(viewModel.Id, responseObject as DateTime?);
                        break;
                    case "multiselect":
                        response = new MultiSelectListResponse(viewModel.Id, responseObject as string[]);
                        break;
                    case "snt_multi_select":
                        response = new GarnoTecMultiSelectListResponse(viewModel.Id, responseObject as int[],
                            (viewModel as GarnoTecMultiSelectViewModel).Entity);
                        break;
                    case "singleselect":
                        response = new SingleSelectListResponse(viewModel.Id, responseObject as string);
                        break;
                    case "snt_select":
                        response = new GarnoTecSingleSelectListResponse(viewModel.Id, responseObject as int?,
                            (viewModel as GarnoTecSelectViewModel).Entity);
                        break;
                    case "rating":
                        response = new RatingResponse(viewModel.Id, responseObject as string);
                        break;
                    case "text":
                        response = new TextResponse(viewModel.Id, responseObject as string);
                        break;
                    case "textarea":
                        response = new TextAreaResponse(viewModel.Id, responseObject as string);
                        break;
                    case "score":
                        response = new ScoreResponse(viewModel.Id, responseObject as string);
                        break;
                    default:
                        throw new NotSupportedException($"Unsupported InputControl type: {viewModel.InputControl}");
                }

                responses.Add(response);
            }

            // Responses are replaced wholesale and keyed by ElementId; two responses with the same
            // ElementId make ToDictionary throw ArgumentException.
            CurrentForm.Responses = responses.ToDictionary(r => r.ElementId);

            // Update form json in storage
            CurrentForm.Status = "COMPLETED";
            CurrentForm.ExternalUpdatedDate = DateTime.Now;
            var formJson = JsonConvert.SerializeObject(CurrentForm);
            // The file is named FormId.json, so saving the same form again overwrites its earlier
            // file.
            Sl.Get<IStorageService>(forceNewInstance: false).SaveTextToFile(
                text: formJson,
                folder: formFolder,
                fileName: $"{CurrentForm.FormId}.json");
            CallDispather();
            return true;
        }

        private async Task ShowRequiredFieldsAlert()
            => await NavigationDelegate.ShowAlert(
                LabelCodes.RequiredFields,
                LabelCodes.PleaseCompleteAllRequiredFields,
                LabelCodes.Okay);

        /// <summary>
        /// Returns the parent's single-select answer as a string, or null when the parent is not
        /// found, is not a GarnoTec single select, or has no value.
        /// </summary>
        private string GetParentValue(string parentId, ElementResponsePair[] elementResponsePairs)
        {
            // Matches on the saved response key. Example: a parentId whose saved GarnoTec
            // single-select response holds 42 returns "42"; a key holding any other response type
            // returns null.
            var parentValue = elementResponsePairs.FirstOrDefault(e => e.Response.Key == parentId)?.Response.Value
                as GarnoTecSingleSelectListResponse;
            if (parentValue == null || parentValue.Value == null)
            {
                return null;
            }

            return $"{parentValue.Value}";
        }
    }
}
