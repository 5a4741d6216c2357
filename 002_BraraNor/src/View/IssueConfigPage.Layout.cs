using Xamarin.Forms;
using BraraNor.Converters;
using CheckBox = XLabs.Forms.Controls.CheckBox;

namespace BraraNor.View {
    public partial class IssueConfigPage : global::BraraNor.View.GarnoTecPage {
        /// <summary>
        /// Builds the page in code.
        /// </summary>
        private void InitializeComponent() {
            // Resources
            var resources = new ResourceDictionary();
            Resources = resources;
            resources.Add("DateTimeToOffset", new DateTimeToDateTimeOffsetConverter());

            var labelStyle = new Style(typeof(Label));
            labelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Constants.LabelColor });
            labelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 15d });
            labelStyle.Setters.Add(new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.TailTruncation });
            resources.Add(labelStyle);

            var backgroundColor = new Color(1d, 1d, 1d, 1d);
            var borderColor = new Color(0d, 0d, 0d, 1d);
            resources.Add("BackgroundColor", backgroundColor);
            resources.Add("BorderColor", borderColor);

            var labelPageTitle = new Style(typeof(Label));
            labelPageTitle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 17d });
            labelPageTitle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
            resources.Add("LabelPageTitle", labelPageTitle);

            var buttonConfig = new Style(typeof(Button));
            buttonConfig.Setters.Add(new Setter { Property = Button.BorderWidthProperty, Value = 2d });
            buttonConfig.Setters.Add(new Setter { Property = Button.BorderColorProperty, Value = Color.Black });
            buttonConfig.Setters.Add(new Setter { Property = global::Xamarin.Forms.View.HorizontalOptionsProperty, Value = LayoutOptions.Fill });
            resources.Add("ButtonConfig", buttonConfig);

            var internalViewStyle = new Style(typeof(ContentView));
            internalViewStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = backgroundColor });
            internalViewStyle.Setters.Add(new Setter { Property = global::Xamarin.Forms.View.VerticalOptionsProperty, Value = LayoutOptions.Fill });
            resources.Add("InternalViewStyle", internalViewStyle);

            var borderStyle = new Style(typeof(ContentView));
            borderStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = borderColor });
            borderStyle.Setters.Add(new Setter { Property = global::Xamarin.Forms.Layout.PaddingProperty, Value = new Thickness(2d, 2d, 2d, 2d) });
            resources.Add("BorderStyle", borderStyle);

            // Toolbar
            var resetAllItem = new ToolbarItem { Name = "Reset All", Order = ToolbarItemOrder.Primary, Priority = 0 };
            resetAllItem.SetBinding(MenuItem.CommandProperty, "ResetAllSettingsCommand");
            ToolbarItems.Add(resetAllItem);
            var saveItem = new ToolbarItem { Name = "Save", Order = ToolbarItemOrder.Primary, Priority = 1 };
            saveItem.SetBinding(MenuItem.CommandProperty, "SaveCommand");
            ToolbarItems.Add(saveItem);

            var stack = new StackLayout { Padding = new Thickness(5d, 5d, 5d, 20d) };

            // Filter By
            var showGrid = new Grid { HorizontalOptions = LayoutOptions.Fill };
            showGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(15, GridUnitType.Star) });
            showGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(45, GridUnitType.Star) });
            showGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40, GridUnitType.Star) });
            showGrid.Children.Add(new Label { Text = "Show:" }, 0, 0);
            var unresolvedBox = new CheckBox { DefaultText = "Unresolved", HorizontalOptions = LayoutOptions.FillAndExpand };
            unresolvedBox.SetBinding(CheckBox.CheckedProperty, "UnResolved");
            showGrid.Children.Add(unresolvedBox, 1, 0);
            var resolvedBox = new CheckBox { DefaultText = "Resolved", HorizontalOptions = LayoutOptions.FillAndExpand };
            resolvedBox.SetBinding(CheckBox.CheckedProperty, "Resolved");
            showGrid.Children.Add(resolvedBox, 2, 0);
            stack.Children.Add(showGrid);

            // Sort
            stack.Children.Add(new Label { Text = "Sorting" });
            stack.Children.Add(new Label { Text = "Sort field #1" });

            var sort1Grid = new Grid { HorizontalOptions = LayoutOptions.Fill, HeightRequest = 30d, Padding = new Thickness(5d, 0d, 5d, 0d) };
            var sort1Tap = new TapGestureRecognizer();
            sort1Tap.SetBinding(TapGestureRecognizer.CommandProperty, "ChangeSortField1Command");
            sort1Grid.GestureRecognizers.Add(sort1Tap);
            var sort1Label = new Label { TextColor = Constants.LabelColor, HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center };
            sort1Label.SetBinding(Label.TextProperty, "SortField1");
            sort1Grid.Children.Add(sort1Label);
            stack.Children.Add(new ContentView { Style = borderStyle, Content = new ContentView { Style = internalViewStyle, Content = sort1Grid } });

            stack.Children.Add(new Label { Text = "Sort field #2" });

            var sort2Grid = new Grid { HorizontalOptions = LayoutOptions.Fill, HeightRequest = 30d, Padding = new Thickness(5d, 0d, 5d, 0d) };
            var sort2Tap = new TapGestureRecognizer();
            sort2Tap.SetBinding(TapGestureRecognizer.CommandProperty, "ChangeSortField2Command");
            sort2Grid.GestureRecognizers.Add(sort2Tap);
            var sort2Label = new Label { TextColor = Constants.LabelColor, HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center };
            sort2Label.SetBinding(Label.TextProperty, "SortField2");
            sort2Grid.Children.Add(sort2Label);
            stack.Children.Add(new ContentView { Style = borderStyle, Content = new ContentView { Style = internalViewStyle, Content = sort2Grid } });

            // Filter
            var filterSeparator = new StackLayout { HorizontalOptions = LayoutOptions.Fill, Padding = new Thickness(8d) };
            filterSeparator.Children.Add(new BoxView { HeightRequest = 2d, HorizontalOptions = LayoutOptions.Fill, Color = new Color(0d, 0d, 0d, 1d) });
            stack.Children.Add(filterSeparator);
            stack.Children.Add(new Label { Text = "Filter" });

            var severityGrid = new Grid { HorizontalOptions = LayoutOptions.Fill, HeightRequest = 30d, Padding = new Thickness(5d, 0d, 5d, 0d) };
            var severityTap = new TapGestureRecognizer();
            severityTap.SetBinding(TapGestureRecognizer.CommandProperty, "ChangeSeverityCommand");
            severityGrid.GestureRecognizers.Add(severityTap);
            severityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
            severityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
            var severityText = new Label { HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center };
            severityText.SetBinding(Label.TextProperty, "SeverityText");
            severityGrid.Children.Add(severityText, 0, 0);
            var severityValue = new Label { HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center };
            severityValue.SetBinding(Label.TextProperty, "FilterSeverity");
            severityGrid.Children.Add(severityValue, 1, 0);
            stack.Children.Add(new ContentView { Style = borderStyle, Content = new ContentView { Style = internalViewStyle, Content = severityGrid } });

            var projectGrid = new Grid { HorizontalOptions = LayoutOptions.Fill, HeightRequest = 30d, Padding = new Thickness(5d, 0d, 5d, 0d) };
            var projectTap = new TapGestureRecognizer();
            projectTap.SetBinding(TapGestureRecognizer.CommandProperty, "ChangeProjectCommand");
            projectGrid.GestureRecognizers.Add(projectTap);
            projectGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
            projectGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
            var projectText = new Label { TextColor = Constants.LabelColor, HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center };
            projectText.SetBinding(Label.TextProperty, "ProjectText");
            projectGrid.Children.Add(projectText, 0, 0);
            var projectValue = new Label { TextColor = Constants.LabelColor, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center };
            projectValue.SetBinding(Label.TextProperty, "FilterProject");
            projectGrid.Children.Add(projectValue, 1, 0);
            stack.Children.Add(new ContentView { Style = borderStyle, Content = new ContentView { Style = internalViewStyle, Content = projectGrid } });

            var companyGrid = new Grid { HorizontalOptions = LayoutOptions.Fill, HeightRequest = 30d, Padding = new Thickness(5d, 0d, 5d, 0d) };
            var companyTap = new TapGestureRecognizer();
            companyTap.SetBinding(TapGestureRecognizer.CommandProperty, "ChangeCompanyCommand");
            companyGrid.GestureRecognizers.Add(companyTap);
            companyGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
            companyGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
            var companyText = new Label { TextColor = Constants.LabelColor, HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center };
            companyText.SetBinding(Label.TextProperty, "CompanyText");
            companyGrid.Children.Add(companyText, 0, 0);
            var companyValue = new Label { TextColor = Constants.LabelColor, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center };
            companyValue.SetBinding(Label.TextProperty, "FilterCompany");
            companyGrid.Children.Add(companyValue, 1, 0);
            stack.Children.Add(new ContentView { Style = borderStyle, Content = new ContentView { Style = internalViewStyle, Content = companyGrid } });

            var contactGrid = new Grid { HorizontalOptions = LayoutOptions.Fill, HeightRequest = 30d, Padding = new Thickness(5d, 0d, 5d, 0d) };
            var contactTap = new TapGestureRecognizer();
            contactTap.SetBinding(TapGestureRecognizer.CommandProperty, "ChangeContactCommand");
            contactGrid.GestureRecognizers.Add(contactTap);
            contactGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
            contactGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
            var contactText = new Label { TextColor = Constants.LabelColor, HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center };
            contactText.SetBinding(Label.TextProperty, "ContactText");
            contactGrid.Children.Add(contactText, 0, 0);
            var contactValue = new Label { TextColor = Constants.LabelColor, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center };
            contactValue.SetBinding(Label.TextProperty, "FilterContact");
            contactGrid.Children.Add(contactValue, 1, 0);
            stack.Children.Add(new ContentView { Style = borderStyle, Content = new ContentView { Style = internalViewStyle, Content = contactGrid } });

            var categoryGrid = new Grid { HorizontalOptions = LayoutOptions.Fill, HeightRequest = 30d, Padding = new Thickness(5d, 0d, 5d, 0d) };
            var categoryTap = new TapGestureRecognizer();
            categoryTap.SetBinding(TapGestureRecognizer.CommandProperty, "ChangeCategoryCommand");
            categoryGrid.GestureRecognizers.Add(categoryTap);
            categoryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
            categoryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
            var categoryText = new Label { TextColor = Constants.LabelColor, HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center };
            categoryText.SetBinding(Label.TextProperty, "CategoryText");
            categoryGrid.Children.Add(categoryText, 0, 0);
            var categoryValue = new Label { TextColor = Constants.LabelColor, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center };
            categoryValue.SetBinding(Label.TextProperty, "FilterCategory");
            categoryGrid.Children.Add(categoryValue, 1, 0);
            stack.Children.Add(new ContentView { Style = borderStyle, Content = new ContentView { Style = internalViewStyle, Content = categoryGrid } });

            var subCategoryGrid = new Grid { HorizontalOptions = LayoutOptions.Fill, HeightRequest = 30d, Padding = new Thickness(5d, 0d, 5d, 0d) };
            var subCategoryTap = new TapGestureRecognizer();
            subCategoryTap.SetBinding(TapGestureRecognizer.CommandProperty, "ChangeSubCategoryCommand");
            subCategoryGrid.GestureRecognizers.Add(subCategoryTap);
            subCategoryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
            subCategoryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
            var subCategoryText = new Label { TextColor = Constants.LabelColor, HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center };
            subCategoryText.SetBinding(Label.TextProperty, "SubCategoryText");
            subCategoryGrid.Children.Add(subCategoryText, 0, 0);
            var subCategoryValue = new Label { TextColor = Constants.LabelColor, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center };
            subCategoryValue.SetBinding(Label.TextProperty, "FilterSubcategory");
            subCategoryGrid.Children.Add(subCategoryValue, 1, 0);
            stack.Children.Add(new ContentView { Style = borderStyle, Content = new ContentView { Style = internalViewStyle, Content = subCategoryGrid } });

            var inspectorGrid = new Grid { HorizontalOptions = LayoutOptions.Fill, HeightRequest = 30d, Padding = new Thickness(5d, 0d, 5d, 0d) };
            var inspectorTap = new TapGestureRecognizer();
            inspectorTap.SetBinding(TapGestureRecognizer.CommandProperty, "ChangeInspectorCommand");
            inspectorGrid.GestureRecognizers.Add(inspectorTap);
            inspectorGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
            inspectorGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
            var inspectorText = new Label { TextColor = Constants.LabelColor, HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center };
            inspectorText.SetBinding(Label.TextProperty, "InspectorText");
            inspectorGrid.Children.Add(inspectorText, 0, 0);
            var inspectorValue = new Label { TextColor = Constants.LabelColor, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center };
            inspectorValue.SetBinding(Label.TextProperty, "FilterInspector");
            inspectorGrid.Children.Add(inspectorValue, 1, 0);
            stack.Children.Add(new ContentView { Style = borderStyle, Content = new ContentView { Style = internalViewStyle, Content = inspectorGrid } });

            var secondaryGrid = new Grid { HorizontalOptions = LayoutOptions.Fill, HeightRequest = 30d, Padding = new Thickness(5d, 0d, 5d, 0d) };
            var secondaryTap = new TapGestureRecognizer();
            secondaryTap.SetBinding(TapGestureRecognizer.CommandProperty, "ChangeSecondaryInspectorCommand");
            secondaryGrid.GestureRecognizers.Add(secondaryTap);
            secondaryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
            secondaryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
            var secondaryText = new Label { TextColor = Constants.LabelColor, HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center };
            secondaryText.SetBinding(Label.TextProperty, "SecondaryInspectorText");
            secondaryGrid.Children.Add(secondaryText, 0, 0);
            var secondaryValue = new Label { TextColor = Constants.LabelColor, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center };
            secondaryValue.SetBinding(Label.TextProperty, "FilterSecondaryInspector");
            secondaryGrid.Children.Add(secondaryValue, 1, 0);
            var secondaryBorder = new ContentView { Style = borderStyle };
            secondaryBorder.SetBinding(VisualElement.IsVisibleProperty, "SecondaryInspectorsEnabled");
            secondaryBorder.Content = new ContentView { Style = internalViewStyle, Content = secondaryGrid };
            stack.Children.Add(secondaryBorder);

            // Date range
            var dateSeparator = new StackLayout { HorizontalOptions = LayoutOptions.Fill, Padding = new Thickness(8d) };
            dateSeparator.Children.Add(new BoxView { HeightRequest = 2d, HorizontalOptions = LayoutOptions.Fill, Color = new Color(0d, 0d, 0d, 1d) });
            stack.Children.Add(dateSeparator);
            stack.Children.Add(new Label { Text = "Date Range" });

            var fromGrid = new Grid { HorizontalOptions = LayoutOptions.Fill };
            fromGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
            fromGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
            var fromBox = new CheckBox { DefaultText = "Start Date", CheckedText = "Start Date", UncheckedText = "Start Date", HorizontalOptions = LayoutOptions.FillAndExpand };
            fromBox.SetBinding(CheckBox.CheckedProperty, "FromDateEnabled");
            fromGrid.Children.Add(fromBox, 0, 0);
            var fromPicker = new DatePicker();
            fromPicker.SetBinding(DatePicker.DateProperty, "FilterFromDate");
            fromGrid.Children.Add(fromPicker, 1, 0);
            stack.Children.Add(fromGrid);

            var toGrid = new Grid { HorizontalOptions = LayoutOptions.Fill };
            toGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
            toGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
            var toBox = new CheckBox { DefaultText = "End Date", CheckedText = "End Date", UncheckedText = "End Date", HorizontalOptions = LayoutOptions.FillAndExpand };
            toBox.SetBinding(CheckBox.CheckedProperty, "ToDateEnabled");
            toGrid.Children.Add(toBox, 0, 0);
            var toPicker = new DatePicker();
            toPicker.SetBinding(DatePicker.DateProperty, "FilterToDate");
            toGrid.Children.Add(toPicker, 1, 0);
            stack.Children.Add(toGrid);

            // Display fields
            var displaySeparator = new StackLayout { HorizontalOptions = LayoutOptions.Fill, Padding = new Thickness(8d) };
            displaySeparator.Children.Add(new BoxView { HeightRequest = 2d, HorizontalOptions = LayoutOptions.Fill, Color = new Color(0d, 0d, 0d, 1d) });
            stack.Children.Add(displaySeparator);
            stack.Children.Add(new Label { Text = "Display Fields" });

            var idBox = new CheckBox { DefaultText = "ID", HorizontalOptions = LayoutOptions.FillAndExpand };
            idBox.SetBinding(CheckBox.CheckedProperty, "DisplayIssueId");
            stack.Children.Add(idBox);

            var dateBox = new CheckBox { DefaultText = "Date", HorizontalOptions = LayoutOptions.FillAndExpand };
            dateBox.SetBinding(CheckBox.CheckedProperty, "DisplayDate");
            stack.Children.Add(dateBox);

            var segmentBox = new CheckBox { HorizontalOptions = LayoutOptions.FillAndExpand };
            segmentBox.SetBinding(CheckBox.DefaultTextProperty, "SegmentText");
            segmentBox.SetBinding(CheckBox.CheckedProperty, "DisplaySegment");
            stack.Children.Add(segmentBox);

            var companyBox = new CheckBox { HorizontalOptions = LayoutOptions.FillAndExpand };
            companyBox.SetBinding(CheckBox.DefaultTextProperty, "CompanyText");
            companyBox.SetBinding(CheckBox.CheckedProperty, "DisplayCompany");
            stack.Children.Add(companyBox);

            var subCategoryBox = new CheckBox { HorizontalOptions = LayoutOptions.FillAndExpand };
            subCategoryBox.SetBinding(CheckBox.DefaultTextProperty, "SubCategoryText");
            subCategoryBox.SetBinding(CheckBox.CheckedProperty, "DisplaySubcategory");
            stack.Children.Add(subCategoryBox);

            var inspectorBox = new CheckBox { HorizontalOptions = LayoutOptions.FillAndExpand };
            inspectorBox.SetBinding(CheckBox.DefaultTextProperty, "InspectorText");
            inspectorBox.SetBinding(CheckBox.CheckedProperty, "DisplayInspector");
            stack.Children.Add(inspectorBox);

            var scrollView = new ScrollView { Content = stack };
            Content = scrollView;
        }
    }
}
