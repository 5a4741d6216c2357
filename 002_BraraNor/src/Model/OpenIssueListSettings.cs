using System;
using System.Text.RegularExpressions;

namespace BraraNor.Model
{
    /// <summary>
    /// How the open issues list is sorted, filtered and displayed; one row, kept across restarts
    /// and reset to the defaults on logout.
    /// </summary>
    public class OpenIssueListSettings : Model
    {
        public OpenIssueListSettings()
        {
            Init();
        }

        public int Id { get; set; }

        public OpenIssuesSortFieldType SortField1Type { get; set; }
        public OpenIssuesSortFieldType SortField2Type { get; set; }

        /// <summary>
        /// The Type members as shown in the picker, e.g. "Project" or "Date Descending".
        /// </summary>
        public string SortField1 => EnumToString(SortField1Type);
        public string SortField2 => EnumToString(SortField2Type);

        public bool ShowResolvedIssues { get; set; }
        public bool ShowUnresolvedIssues { get; set; }

        public string FilterCategory { get; set; }
        public string FilterCompany { get; set; }
        public string FilterContact { get; set; }
        public string FilterInspector { get; set; }
        public string FilterSecondaryInspector { get; set; }
        public string FilterProject { get; set; }
        public string FilterSeverity { get; set; }
        public string FilterSubcategory { get; set; }

        public bool FromDateEnabled { get; set; }
        public bool ToDateEnabled { get; set; }
        public DateTime FilterFromDate { get; set; }
        public DateTime FilterToDate { get; set; }

        public bool DisplayIssueId { get; set; }
        public bool DisplayCategory { get; set; }
        public bool DisplayComments { get; set; }
        public bool DisplayCompany { get; set; }
        public bool DisplayDate { get; set; }
        public bool DisplayInspector { get; set; }
        public bool DisplaySegment { get; set; }
        public bool DisplaySubcategory { get; set; }

        /// <summary>
        /// Back to the defaults: by project, then newest first; resolved and unresolved issues
        /// shown; no filters; every column displayed. The Id is kept.
        /// </summary>
        public void Init()
        {
            SortField1Type = OpenIssuesSortFieldType.Project;
            SortField2Type = OpenIssuesSortFieldType.DateDescending;
            ShowResolvedIssues = true;
            ShowUnresolvedIssues = true;
            FilterCategory = FilterCompany = FilterContact = FilterInspector = null;
            FilterSecondaryInspector = FilterProject = FilterSeverity = FilterSubcategory = null;
            FromDateEnabled = ToDateEnabled = false;
            FilterFromDate = FilterToDate = DateTime.Today;
            DisplayIssueId = DisplayCategory = DisplayComments = DisplayCompany = true;
            DisplayDate = DisplayInspector = DisplaySegment = DisplaySubcategory = true;
        }

        /// <summary>
        /// The sort field named by a picker text, ignoring spaces and case ("Date Ascending" gives
        /// DateAscending); an unknown text gives Project.
        /// </summary>
        public static OpenIssuesSortFieldType StringToEnum(string value)
        {
            return Enum.TryParse((value ?? string.Empty).Replace(" ", string.Empty), true, out OpenIssuesSortFieldType type)
                ? type
                : OpenIssuesSortFieldType.Project;
        }

        /// <summary>
        /// The picker text of a sort field, the reverse of StringToEnum (DateAscending gives "Date Ascending").
        /// </summary>
        public static string EnumToString(OpenIssuesSortFieldType type) => Regex.Replace(type.ToString(), "(?<=[a-z])(?=[A-Z])", " ");
    }
}
