/*
 * Tests form rules end to end through view models. One test covers a score element's formula over
 * weighted child ratings. The other covers a PTT form built from a stored definition, which
 * refuses to save until its required fields are answered. The save test stores the definition with
 * the shared Storage, drives the form and its option popup through TestNavigation, then reopens
 * the saved file in a new view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BraraNor.Model.Collect.Elements;
using BraraNor.Model.Collect.Responses;
using BraraNor.Services;
using BraraNor.Services.Abstraction;
using BraraNor.Tests.Core;
using BraraNor.ViewModel;
using BraraNor.ViewModel.CollectElements;
using BraraNor.ViewModel.ListItems;
using Xunit;

namespace BraraNor.Tests.Forms
{
    /// <summary>
    /// The rules of a form: the score computed from rated answers, and Save refusing a form whose
    /// required elements are unanswered, and a saved form reopening with its answers.
    /// </summary>
    public class FormRulesTests
    {
        /// <summary>
        /// A PTT definition whose layout order is a required text task, a required single-select
        /// risk with options L and M, and an optional multi-select isolation. Form elements are
        /// indexed in this order.
        /// </summary>
        private const string Definition = @"{""formDefinitionId"":""fd-1"",""type"":""PTT"",
            ""elements"":{""task"":{""elementId"":""task"",""label"":""Task"",""inputControl"":""text"",""required"":true},
              ""risk"":{""elementId"":""risk"",""label"":""Risk"",""inputControl"":""singleselect"",""required"":true,
                ""options"":[{""key"":""L"",""value"":""Low""},{""key"":""M"",""value"":""Medium""}]},
              ""isolation"":{""elementId"":""isolation"",""label"":""Isolations"",""inputControl"":""multiselect"",""options"":[{""key"":""1"",""value"":""Electrical""}]}},
            ""layout"":[{""elementId"":""task""},{""elementId"":""risk""},{""elementId"":""isolation""}]}";

        /// <summary>
        /// Children a (value 4, max 5, weight 1), b (value 2, max 3, weight 2) and c (unanswered, max 5,
        /// weight 1).
        /// </summary>
        [Theory]
        [InlineData(ScoredFormula.SUM, false, "8")]
        [InlineData(ScoredFormula.MIN, false, "4")]
        [InlineData(ScoredFormula.MAX, false, "4")]
        [InlineData(ScoredFormula.AVG, true, "4.00")]
        [InlineData(ScoredFormula.AVG, false, "2.67")]
        [InlineData(ScoredFormula.PERCENTAGE, true, "72.73")]
        [InlineData(ScoredFormula.PERCENTAGE, false, "50.00")]
        public void Score_CombinesTheWeightedRatingsByItsFormula(ScoredFormula formula, bool excludeNull, string expected)
        {
            var children = new ScoreElementChildrenValue();
            children.AddValueToDictionary("a", new ScoreElementChildrenData("4", 5, 1));
            children.AddValueToDictionary("b", new ScoreElementChildrenData("2", 3, 2));
            children.AddValueToDictionary("c", new ScoreElementChildrenData(null, 5, 1));
            var element = new ScoreElement { ElementId = "s", Formula = formula, ExcludeNull = excludeNull, Children = new List<string> { "a", "b", "c" } };
            var score = new ScoreElementViewModel(element, null, null, children);

            score.CalculateScore();

            // The weighted ratings are 4×1 = 4 and 2×2 = 4, so SUM is 8 and MIN and MAX both see
            // 4. AVG is 8/2 when c is excluded and 8/3 ≈ 2.67 when it counts. PERCENTAGE is 8 over
            // the weighted maxima 5+6 = 11 (72.73) or 5+6+5 = 16 (50.00).
            Assert.Equal(expected, score.Score);
        }

        [Fact]
        public void Save_RefusesAnUnansweredRequiredElement_ThenKeepsTheOptionKey_AndReopensWithTheLabelAndAnEmptyMultiSelectUnselected()
        {
            TestApp.Start();
            // The picker fills its list on the main thread: here, at once (a device test before may have left its own).
            var platform = Xamarin.Forms.Device.PlatformServices;
            // TestApp.Start has already set platform services, so reading them here cannot throw;
            // they are restored in finally.
            Xamarin.Forms.Device.PlatformServices = new TestPlatformServices();
            try
            {
                FillSaveAndReopen();
            }
            finally
            {
                Xamarin.Forms.Device.PlatformServices = platform;
            }
        }

        private static void FillSaveAndReopen()
        {
            // Files go through the shared Storage implementation into the test's private folder.
            Xamarin.Forms.DependencyService.Register<BraraNor.Interfaces.IStorage, BraraNor.Shared.Storage>();
            var storage = ServiceLocator.Current.Get<IStorageService>(false);
            // The form view model builds its elements from the definition stored under
            // formdefinition/PTT.
            storage.SaveTextToFile(Definition, "formdefinition", "PTT");
            var navigation = new TestNavigation();
            var form = new PttEntryViewModel(ServiceLocator.Current, navigation);
            var risk = (SingleSelectListViewModel)form.FormElements[1];
            ((TextElementViewModel)form.FormElements[0]).Value = "Pour concrete";

            // Risk is still unanswered, so submitting shows the alert and writes nothing.
            form.SubmitCommand.Execute(null);
            Assert.Equal(new[] { "Please complete all required fields." }, navigation.Alerts);
            Assert.Equal(0, storage.GetFileCount("pttform"));

            // The risk element's command opens the selection popup, which TestNavigation keeps in
            // Popup.
            risk.Command.Execute(null);
            var popup = (SimpleItemSelectViewModel)navigation.Popup;
            popup.SelectedItem = popup.FilteredItems.Single(i => i.DisplayValue == "Medium");
            // Waited on synchronously; because main-thread work runs inline, the choice is set
            // when it returns.
            popup.ActionAndClose().Wait();
            form.SubmitCommand.Execute(null);
            // This time the form saves and closes its page once.
            Assert.Equal(1, navigation.Pops);

            var file = storage.GetFilesFromDirectory("pttform").Single();
            // The stored answer is the option key M, not its label.
            Assert.Contains(@"""risk"":{""elementId"":""risk"",""value"":""M""", storage.GetTextFromFile("pttform", file.Name));
            var reopened = new PttEntryViewModel(new CollectListItemViewModel(file), ServiceLocator.Current, navigation);
            // Reopening maps the stored key back to the label Medium.
            Assert.Equal("Medium", ((SingleSelectListViewModel)reopened.FormElements[1]).Value);
            // The untouched multi-select gives no response at all rather than an empty selection.
            Assert.Null(((MultiPickerElementViewModel)reopened.FormElements[2]).GetFormResponse());
        }
    }
}
