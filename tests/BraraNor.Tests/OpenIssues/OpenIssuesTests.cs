/*
 * Unit tests for the open issues list view model and the two pages that feed it. Start resets the
 * app, clears the cached list settings and seeds four issues: three on one project and one on
 * another, spread over three months, with one of them corrected. It returns the live settings
 * object, so a test changes filters or sort by setting its properties and calling Refresh. The
 * config page test enters dates through the page's own controls and expects Save to store the
 * settings and refresh a list that already exists; the details test waits for the list's count
 * label to change before reading the store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Model;
using BraraNor.Services;
using BraraNor.Tests.Core;
using BraraNor.View;
using BraraNor.ViewModel;
using Xamarin.Forms;
using Xunit;
using CheckBox = XLabs.Forms.Controls.CheckBox;

namespace BraraNor.Tests.OpenIssues
{
    /// <summary>
    /// The open issues list as the page builds it (RefreshEntireList) from the stored issues and
    /// the list settings, and the settings page's Save.
    /// </summary>
    public class OpenIssuesTests
    {
        /// <summary>
        /// ClearCache makes the next Settings read come from storage, so a test never starts with
        /// settings another test changed.
        /// </summary>
        private static OpenIssueListSettings Start()
        {
            TestApp.Start();
            OpenIssuesListSettingsService.Instance.ClearCache();
            using (var db = ServiceLocator.Current.Get<IIssueProvider>(true))
            {
                // Issue 1 is the oldest; issue 3 is later in the same month and the only corrected
                // one; issue 2 falls a month later; issue 4 is the newest.
                db.Save(Issue(1, "Bridge", "High", "Ann Lee", new DateTime(2026, 3, 5), false));
                db.Save(Issue(2, "Annex", "Low", "Bob Roy", new DateTime(2026, 4, 10), false));
                db.Save(Issue(3, "Bridge", "High", "Ann Lee", new DateTime(2026, 3, 20), true));
                db.Save(Issue(4, "Bridge", "High", "Carl Diaz", new DateTime(2026, 5, 1), false));
            }
            return OpenIssuesListSettingsService.Instance.Settings;
        }

        /// <summary>
        /// Only the fields that these tests filter, sort and group on are set.
        /// </summary>
        private static Issue Issue(int id, string project, string severity, string inspector, DateTime date, bool corrected) => new Issue
        {
            Id = id, ProjectTitle = project, SeverityValue = severity, InspectorName = inspector, InspectionDate = date, IsCorrected = corrected
        };

        /// <summary>
        /// Refreshes and flattens the groups into their names, each with its issue ids in display
        /// order.
        /// </summary>
        private static List<(string Group, int[] Ids)> Refresh(OpenIssuesListViewModel list)
        {
            list.RefreshEntireList();
            return list.IssuesGroup.Select(g => (g.Name, g.Select(i => i.IssueId).ToArray())).ToList();
        }

        [Fact]
        public void RefreshEntireList_KeepsOnlyTheIssuesThatPassEveryFilter()
        {
            var settings = Start();
            var list = new OpenIssuesListViewModel();

            // Trace: severity High keeps 1, 3 and 4, the inspector text keeps 1 and 3, and hiding
            // resolved issues drops 3, leaving 1.
            settings.FilterSeverity = "High";
            settings.FilterInspector = "Ann";
            settings.ShowResolvedIssues = false;
            Assert.Equal(new[] { 1 }, Refresh(list).SelectMany(g => g.Ids));
            Assert.Equal("2 filters applied", list.FilterMessage);
            // With resolved issues hidden, the label has only the open part and keeps its trailing
            // space.
            Assert.Equal("1 open ", list.IssueCountLabel);

            // Resolved issues come back, and the from date is set to issue 3's own inspection
            // date, so issue 3 passes and the earlier issue 1 does not: the bound is inclusive.
            settings.ShowResolvedIssues = true;
            settings.FromDateEnabled = true;
            settings.FilterFromDate = new DateTime(2026, 3, 20);
            Assert.Equal(new[] { 3 }, Refresh(list).SelectMany(g => g.Ids));
            Assert.Equal("0 open 1 resolved", list.IssueCountLabel);

            // Issue 2 is the only Low one, but it is unresolved, and its inspector fails the name
            // filter too, so no issue passes and the list reports none found.
            settings.ShowUnresolvedIssues = false;
            settings.FilterSeverity = "Low";
            Assert.Empty(Refresh(list));
            Assert.True(list.NoIssuesFound);
        }

        [Fact]
        public void RefreshEntireList_SortsByTwoFieldsAndGroupsByTheFirst()
        {
            var settings = Start();
            var list = new OpenIssuesListViewModel();

            // Project, then newest first: the project is in the group header, not on the rows.
            Assert.Equal(new[] { ("Annex", new[] { 2 }), ("Bridge", new[] { 4, 3, 1 }) }, Refresh(list).Select(g => (g.Group, g.Ids)));
            // Sorting by project puts the project in the group header, so rows hide it.
            Assert.All(list.IssuesGroup.SelectMany(g => g), row => Assert.False(row.VisibleProject));

            // By date: one group a month, oldest first, and the rows show their project.
            settings.SortField1Type = OpenIssuesSortFieldType.DateAscending;
            settings.SortField2Type = OpenIssuesSortFieldType.Inspector;
            var months = Refresh(list);
            // The expected names are built with the same format string the groups use, so the
            // check holds in any culture.
            Assert.Equal(new[] { new DateTime(2026, 3, 1), new DateTime(2026, 4, 1), new DateTime(2026, 5, 1) }.Select(d => d.ToString("MMMMM yyyy")), months.Select(g => g.Group));
            // The first month holds issues 1 and 3, both on the same inspector.
            Assert.Equal(new[] { 1, 3 }, months[0].Ids);
            Assert.All(list.IssuesGroup.SelectMany(g => g), row => Assert.True(row.VisibleProject));
        }

        [Fact]
        public void IssueConfigSave_RefusesNoStatusAndAFromDateAfterTheToDate_ThenStoresTheChoiceAndRefreshesTheList()
        {
            Start();
            var list = new OpenIssuesListViewModel();
            var navigation = new TestNavigation();
            var page = new IssueConfigPage();
            var config = (IssueConfigViewModel)page.ViewModel;
            config.NavigationDelegate = navigation;
            // Taken in logical-tree order; the test uses the first as the from date and the second
            // as the to date.
            var datePickers = Descendants(page).OfType<DatePicker>().ToArray();

            // With both statuses off, Save only raises the alert.
            config.Resolved = false;
            config.UnResolved = false;
            config.SaveCommand.Execute(null);
            Assert.Equal(new[] { "Choose resolved issues, unresolved issues or both." }, navigation.Alerts);

            // The date range is entered on the page's own controls.
            config.UnResolved = true;
            // Checking every box whose text ends in " Date" turns on both date bounds.
            foreach (var box in Descendants(page).OfType<CheckBox>().Where(b => b.DefaultText.EndsWith(" Date")))
            {
                box.Checked = true;
            }
            // A from date one day after the to date must be refused.
            datePickers[0].Date = new DateTime(2026, 4, 10);
            datePickers[1].Date = new DateTime(2026, 4, 9);
            config.SaveCommand.Execute(null);
            Assert.Equal("The from date must be before the to date.", navigation.Alerts.Last());
            // No pop, and the stored settings still show resolved issues, so the refused Save
            // wrote nothing.
            Assert.Equal(0, navigation.Pops);
            Assert.True(OpenIssuesListSettingsService.Instance.Settings.ShowResolvedIssues);

            // Equal dates pass, so only a from date after the to date is refused; the single day
            // covers only issue 2's inspection.
            datePickers[1].Date = new DateTime(2026, 4, 10);
            config.SortField1 = "Date Descending";
            config.SaveCommand.Execute(null);
            Assert.Equal(1, navigation.Pops);
            // The list built before the page opened is refreshed by Save and now holds only issue
            // 2.
            Assert.Equal(new[] { 2 }, list.IssuesGroup.SelectMany(g => g).Select(i => i.IssueId));

            // Clearing the cache forces a re-read, so these assertions check what was stored
            // rather than the cached object.
            OpenIssuesListSettingsService.Instance.ClearCache();
            var stored = OpenIssuesListSettingsService.Instance.Settings;
            Assert.False(stored.ShowResolvedIssues);
            Assert.Equal(OpenIssuesSortFieldType.DateDescending, stored.SortField1Type);
            // A new config view model maps the stored sort type back to its display text.
            Assert.Equal("Date Descending", new IssueConfigViewModel().SortField1);
        }

        [Fact]
        public async Task OpenIssueDetailsSave_StoresTheCorrectionMarkedModified_AndTheListShowsItCorrected()
        {
            Start();
            var list = new OpenIssuesListViewModel();
            list.RefreshEntireList();
            var navigation = new TestNavigation();
            var refreshed = new TaskCompletionSource<bool>();
            // The save refreshes the list, which changes IssueCountLabel; TrySetResult ignores any
            // later change, and awaiting the task orders the store checks after the save.
            list.PropertyChanged += (sender, e) => { if (e.PropertyName == "IssueCountLabel") refreshed.TrySetResult(true); };

            Issue issue;
            using (var db = ServiceLocator.Current.Get<IIssueProvider>(true))
            {
                issue = db.SelectById(4);
            }
            var details = new OpenIssueDetailsViewModel(issue, navigation);
            await details.LoadAsync();
            // The completed date field shows only once the issue is marked corrected.
            Assert.False(details.CompletedDate.IsVisible);
            details.CorrectedPickerViewModel.IsCorrected = true;
            Assert.True(details.CompletedDate.IsVisible);
            // With a date chosen rather than none, the stored completed date comes out as today.
            details.CompletedDate.NullDateSelected = false;
            details.NewComments.Value = "Guard rail fixed";
            details.SubmitCommand.Execute(null);
            await refreshed.Task;

            using (var db = ServiceLocator.Current.Get<IIssueProvider>(true))
            {
                var stored = db.SelectById(4);
                Assert.True(stored.IsCorrected && stored.IsModified);
                Assert.Equal("Guard rail fixed", stored.NewComments);
                Assert.Equal(DateTime.Today, stored.ActionCompletedDate);
                // Issue 4 is now the only issue SelectModifiedIssues returns.
                Assert.Equal(new[] { 4 }, db.SelectModifiedIssues().Select(i => i.Id));
            }
            // The details page closes as a modal, once.
            Assert.Equal(1, navigation.ModalPops);
            Assert.True(list.IssuesGroup.SelectMany(g => g).Single(i => i.IssueId == 4).Corrected);
        }

        /// <summary>
        /// Depth first: each child comes before its own descendants, and the root itself is left
        /// out.
        /// </summary>
        private static IEnumerable<Element> Descendants(Element element) =>
            ((IElementController)element).LogicalChildren.SelectMany(child => new[] { child }.Concat(Descendants(child)));
    }
}
