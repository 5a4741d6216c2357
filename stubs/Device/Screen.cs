// Stands in for the phone's display and touch screen: reads what the app shows (pages, toolbar, views, list rows,
// dialogs) as text lines, and keeps what can be touched or typed into, for the commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;

namespace AndroidDevice
{
    /// <summary>
    /// Something on screen a command can reach: a button, a tappable view, a list row, a toolbar item, an input.
    /// </summary>
    sealed class Target
    {
        public string Id;
        public string Text;
        public string Caption;
        public string Kind;
        public List<string> Parts = new List<string>();

        /// <summary>
        /// The names the target can be reached by, besides its AutomationId.
        /// </summary>
        public IEnumerable<string> Names => new[] { Text, Caption, Kind }.Concat(Parts);
        public int Priority;
        public bool Enabled = true;
        public Element Element;
        public Action Tap;
        public Func<bool> LongPress;
        public IList<MenuItem> ContextActions;

        /// <summary>
        /// The texts of the list row the target is in (null outside lists), for "name @ row text".
        /// </summary>
        public List<string> Row;
    }

    /// <summary>
    /// One look at the screen, taken on the main thread.
    /// </summary>
    sealed class Screen
    {
        static readonly ConditionalWeakTable<Cell, AView> cellViews = new ConditionalWeakTable<Cell, AView>();

        readonly StringBuilder text = new StringBuilder();
        readonly List<string> problems = new List<string>();
        bool collecting = true;
        string lastLabel;

        public List<Target> Targets { get; } = new List<Target>();

        public List<Target> Inputs { get; } = new List<Target>();

        public bool DialogOpen { get; private set; }

        public override string ToString() => text.ToString();

        /// <summary>
        /// The layers on screen from the bottom up (the page, the presented menu, modal pages, popups), each in
        /// full, then the open dialogs. Only the top layer can be touched.
        /// </summary>
        public static Screen Capture(IList<MenuItem> contextMenu)
        {
            var screen = new Screen();
            var app = Platform.Application;
            if (app == null)
            {
                screen.text.AppendLine("(no app on screen)");
                return screen;
            }
            var layers = new List<(string Kind, Page Page)>();
            var modals = app.MainPage?.Navigation.ModalStack ?? new List<Page>();
            AddLayers(layers, "page", app.MainPage);
            foreach (var modal in modals)
            {
                AddLayers(layers, "modal", modal);
            }
            foreach (var popup in PopupNavigation.Instance.PopupStack)
            {
                layers.Add(("popup", popup));
            }
            for (int i = 0; i < layers.Count; i++)
            {
                bool top = i == layers.Count - 1;
                screen.collecting = top;
                screen.Page(layers[i].Kind, layers[i].Page, top);
            }
            screen.collecting = true;
            if (contextMenu != null)
            {
                screen.text.AppendLine("context menu: " + string.Join(" ", contextMenu.Select(m => "[" + m.Text + "]")));
                foreach (var item in contextMenu)
                {
                    screen.Targets.Add(new Target { Text = item.Text, Priority = 3, Enabled = item.IsEnabled, Tap = () => ((IMenuItemController)item).Activate() });
                }
            }
            foreach (var dialog in Platform.Dialogs)
            {
                screen.DialogOpen = true;
                switch (dialog)
                {
                    case AlertArguments alert:
                        screen.text.AppendLine("alert " + Quote(alert.Title) + ": " + alert.Message + "  " + Buttons(alert.Accept, alert.Cancel));
                        break;
                    case ActionSheetArguments sheet:
                        screen.text.AppendLine("action sheet " + Quote(sheet.Title) + ": " + Buttons((sheet.Buttons ?? new string[0]).Concat(new[] { sheet.Destruction, sheet.Cancel }).ToArray()));
                        break;
                    case PromptArguments prompt:
                        screen.text.AppendLine("prompt " + Quote(prompt.Title) + ": " + prompt.Message + " (" + prompt.Placeholder + ")  " + Buttons(prompt.Accept, prompt.Cancel));
                        break;
                }
            }
            foreach (var problem in screen.problems)
            {
                screen.text.AppendLine("! " + problem);
            }
            return screen;
        }

        static string Quote(string s) => string.IsNullOrEmpty(s) ? "" : "\"" + s + "\"";

        static string Buttons(params string[] buttons) => string.Join(" ", buttons.Where(b => !string.IsNullOrEmpty(b)).Select(b => "[" + b + "]"));

        /// <summary>
        /// A page and what it holds: a navigation page shows its current page, a flyout (master-detail) page its detail and,
        /// while presented, its master over it.
        /// </summary>
        static void AddLayers(List<(string, Page)> layers, string kind, Page page)
        {
            switch (page)
            {
                case null:
                    return;
                case NavigationPage navigation:
                    AddLayers(layers, kind, navigation.CurrentPage);
                    return;
                case FlyoutPage flyout:
                    AddLayers(layers, kind, flyout.Detail);
                    if (flyout.IsPresented)
                    {
                        AddLayers(layers, "menu", flyout.Flyout);
                    }
                    return;
                case TabbedPage tabbed:
                    AddLayers(layers, kind, tabbed.CurrentPage);
                    return;
                default:
                    layers.Add((kind, page));
                    return;
            }
        }

        void Page(string kind, Page page, bool top)
        {
            text.AppendLine("=== " + kind + ": " + (string.IsNullOrEmpty(page.Title) ? "(no title)" : page.Title) + " [" + page.GetType().Name + "]" + (top ? " (top)" : ""));
            if (page.IsBusy)
            {
                text.AppendLine("(busy)");
            }
            var toolbar = new List<ToolbarItem>();
            for (Element e = page; e != null; e = e.Parent)
            {
                if (e is Page p)
                {
                    toolbar.AddRange(p.ToolbarItems);
                }
            }
            if (toolbar.Count > 0)
            {
                text.AppendLine("toolbar: " + string.Join(" ", toolbar.Select(t => "[" + (t.Text ?? FileOf(t.IconImageSource)) + Id(t.AutomationId) + (t.IsEnabled ? "" : " (disabled)") + "]")));
                foreach (var item in toolbar)
                {
                    Add(new Target { Id = item.AutomationId, Text = item.Text ?? FileOf(item.IconImageSource), Priority = 2, Enabled = item.IsEnabled, Element = item, Tap = () => ((IMenuItemController)item).Activate() });
                }
            }
            lastLabel = null;
            Walk(page, 0, null);
        }

        static string Id(string automationId) => string.IsNullOrEmpty(automationId) ? "" : " #" + automationId;

        static string FileOf(ImageSource source) => (source as FileImageSource)?.File;

        void Add(Target target)
        {
            if (collecting)
            {
                Targets.Add(target);
            }
        }

        void AddInput(Target target)
        {
            target.Kind = target.Element.GetType().Name;
            lastLabel = null;
            if (collecting)
            {
                Inputs.Add(target);
            }
        }

        void Line(int depth, string line, List<string> row)
        {
            if (row != null)
            {
                row.Add(line);
            }
            else
            {
                text.Append(' ', 2 * depth).AppendLine(line);
            }
        }

        /// <summary>
        /// Makes the renderer of an element shown on screen (the app's registered renderers run).
        /// </summary>
        IVisualElementRenderer Render(VisualElement element)
        {
            try
            {
                return Platform.GetRenderer(element);
            }
            catch (Exception e)
            {
                problems.Add("renderer for " + element.GetType().Name + " failed: " + e.GetBaseException().Message);
                return null;
            }
        }

        /// <summary>
        /// How the native text view cuts a text too long for its one line, as its renderer set it.
        /// </summary>
        static string Cut(IVisualElementRenderer renderer) =>
            renderer?.View is Android.Widget.TextView native && native.Ellipsize != null && native.MaxLines == 1 ? " (one line, cut at the " + native.Ellipsize + ")" : "";

        /// <summary>
        /// Writes a visible element and its children; inside a list row (row != null) the parts go to the row.
        /// </summary>
        void Walk(Element element, int depth, List<string> row)
        {
            IVisualElementRenderer renderer = null;
            if (element is VisualElement visual)
            {
                // Only IsVisible hides an element here: position, size, clipping and scrolling are
                // never checked, so views that a real screen would leave off its edge or cover
                // with others are still read and can still be touched.
                if (!visual.IsVisible)
                {
                    return;
                }
                renderer = Render(visual);
            }
            string id = Id(element.AutomationId);
            var view = element as View;
            bool enabled = (element as VisualElement)?.IsEnabled ?? true;
            string off = enabled ? "" : " (disabled)";
            var taps = view?.GestureRecognizers.OfType<TapGestureRecognizer>().ToList() ?? new List<TapGestureRecognizer>();
            switch (element)
            {
                case Label label:
                    string labelText = label.FormattedText?.ToString() ?? label.Text;
                    if (!string.IsNullOrEmpty(labelText) || id != "")
                    {
                        Line(depth, row != null ? labelText : "Label" + id + ": " + labelText, row);
                    }
                    lastLabel = labelText;
                    AddTappable(view, labelText, taps, enabled);
                    return;
                case Button button:
                    // A button with neither text nor image that covers a row is named after the row's first label.
                    string rowLabel = string.IsNullOrEmpty(button.Text) && button.ImageSource == null
                        ? (button.Parent as Layout<View>)?.Children.OfType<Label>().Select(l => l.Text).FirstOrDefault(t => !string.IsNullOrEmpty(t))
                        : null;
                    string buttonText = rowLabel ?? (string.IsNullOrEmpty(button.Text) ? "(" + FileOf(button.ImageSource) + ")" : button.Text);
                    Line(depth, "[" + buttonText + "]" + id + off + Cut(renderer), row);
                    Add(new Target { Id = button.AutomationId, Text = rowLabel ?? (string.IsNullOrEmpty(button.Text) ? FileOf(button.ImageSource) : button.Text), Priority = 2, Enabled = enabled, Element = button, Tap = button.SendClicked, LongPress = () => LongClick(button), Row = row });
                    return;
                case ImageButton imageButton:
                    Line(depth, "[(" + FileOf(imageButton.Source) + ")]" + id + off, row);
                    Add(new Target { Id = imageButton.AutomationId, Text = FileOf(imageButton.Source), Priority = 2, Enabled = enabled, Element = imageButton, Tap = ((IButtonController)imageButton).SendClicked });
                    return;
                case Entry entry:
                    string shown = entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? new string('*', entry.Text.Length) : entry.Text;
                    Line(depth, "Entry" + id + " (" + entry.Placeholder + "): " + shown + off, row);
                    AddInput(new Target { Id = entry.AutomationId, Text = entry.Placeholder, Caption = lastLabel, Enabled = enabled, Element = entry });
                    return;
                case Editor editor:
                    Line(depth, "Editor" + id + " (" + editor.Placeholder + "): " + editor.Text + off, row);
                    AddInput(new Target { Id = editor.AutomationId, Text = editor.Placeholder, Caption = lastLabel, Enabled = enabled, Element = editor });
                    return;
                case SearchBar search:
                    Line(depth, "SearchBar" + id + " (" + search.Placeholder + "): " + search.Text + off, row);
                    AddInput(new Target { Id = search.AutomationId, Text = search.Placeholder, Caption = lastLabel, Enabled = enabled, Element = search });
                    return;
                case Switch toggle:
                    Line(depth, "Switch" + id + ": " + (toggle.IsToggled ? "on" : "off") + off, row);
                    AddInput(new Target { Id = toggle.AutomationId, Caption = lastLabel, Enabled = enabled, Element = toggle });
                    return;
                case Xamarin.Forms.CheckBox check:
                    Line(depth, "CheckBox" + id + ": " + (check.IsChecked ? "[x]" : "[ ]") + off, row);
                    AddInput(new Target { Id = check.AutomationId, Caption = lastLabel, Enabled = enabled, Element = check });
                    return;
                case XLabs.Forms.Controls.CheckBox labsCheck:
                    Line(depth, "CheckBox" + id + ": " + (labsCheck.Checked ? "[x] " : "[ ] ") + labsCheck.Text + off, row);
                    AddInput(new Target { Id = labsCheck.AutomationId, Text = labsCheck.Text, Caption = lastLabel, Enabled = enabled, Element = labsCheck });
                    return;
                case Picker picker:
                    Line(depth, "Picker" + id + " (" + picker.Title + "): " + (picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "") + off, row);
                    AddInput(new Target { Id = picker.AutomationId, Text = picker.Title, Caption = lastLabel, Enabled = enabled, Element = picker });
                    return;
                case DatePicker date:
                    Line(depth, "DatePicker" + id + ": " + date.Date.ToString(string.IsNullOrEmpty(date.Format) ? "d" : date.Format) + off, row);
                    AddInput(new Target { Id = date.AutomationId, Caption = lastLabel, Enabled = enabled, Element = date });
                    return;
                case TimePicker time:
                    Line(depth, "TimePicker" + id + ": " + DateTime.Today.Add(time.Time).ToString(string.IsNullOrEmpty(time.Format) ? "t" : time.Format) + off, row);
                    AddInput(new Target { Id = time.AutomationId, Caption = lastLabel, Enabled = enabled, Element = time });
                    return;
                case ActivityIndicator indicator:
                    if (indicator.IsRunning)
                    {
                        Line(depth, "(working…)", row);
                    }
                    return;
                case Image image:
                    if (id != "" || taps.Count > 0)
                    {
                        Line(depth, "Image" + id + " (" + FileOf(image.Source) + ")", row);
                        AddTappable(view, FileOf(image.Source), taps, enabled, row);
                    }
                    return;
                case WebView web:
                    // A web page: the address it opens, or the text of the HTML it was given.
                    string page = web.Source is UrlWebViewSource address ? address.Url
                        : System.Text.RegularExpressions.Regex.Replace((web.Source as HtmlWebViewSource)?.Html ?? "", @"<[^>]*>|\s+", " ").Trim();
                    Line(depth, "WebView" + id + ": " + page, row);
                    return;
                case ListView list:
                    List(list, depth, id);
                    return;
                case View _ when renderer?.View is Android.Widget.GridView grid:
                    Grid(grid, depth, id);
                    return;
                case TableView table:
                    Table(table, depth, id);
                    return;
            }
            if (taps.Count > 0 && row == null)
            {
                // A tappable container: its texts are what the user sees to tap.
                var parts = new List<string>();
                foreach (var child in ((IElementController)element).LogicalChildren)
                {
                    Walk(child, depth + 1, parts);
                }
                Line(depth, "(" + string.Join(" | ", parts.Where(p => !string.IsNullOrEmpty(p))) + ")" + id + off, null);
                AddTappable(view, string.Join(" ", parts), taps, enabled);
                return;
            }
            // Inside a list row a tappable part is named after its first text.
            int first = row?.Count ?? 0;
            var part = AddTappable(view, null, taps, enabled, row);
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                Walk(child, depth, row);
            }
            if (part != null && row != null && row.Count > first)
            {
                part.Text = row[first];
            }
        }

        Target AddTappable(View view, string text, List<TapGestureRecognizer> taps, bool enabled, List<string> row = null)
        {
            if (taps.Count == 0)
            {
                return null;
            }
            var target = new Target
            {
                Id = view.AutomationId,
                Text = text,
                Priority = 2,
                Enabled = enabled,
                Element = view,
                Row = row,
                Tap = () =>
                {
                    foreach (var tap in taps)
                    {
                        // A tap fires every tap recognizer on the view, whatever each one's
                        // NumberOfTapsRequired is. On a real touch screen a single tap reaches
                        // only the recognizers that ask for one tap, so a double-tap recognizer
                        // also fires here.
                        tap.SendTapped(view);
                    }
                },
            };
            Add(target);
            return target;
        }

        /// <summary>
        /// A long press on the native view the element's renderer made; false when nothing handles it.
        /// </summary>
        static bool LongClick(VisualElement element) => Platform.GetRenderer(element).View.PerformLongClick();

        void List(ListView list, int depth, string id)
        {
            Line(depth, "List" + id + (list.IsEnabled ? "" : " (disabled)") + (list.IsRefreshing ? " (refreshing)" : "") + ":", null);
            if (list.HeaderElement != null)
            {
                Walk(list.HeaderElement, depth + 1, null);
            }
            var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            if (list.IsGroupingEnabled)
            {
                for (int g = 0; g < items.Count; g++)
                {
                    var group = items.GetGroup(g);
                    var header = group.HeaderContent;
                    Line(depth + 1, "group: " + (header == null ? group.Name : string.Join(" | ", RowParts(header).Where(p => !string.IsNullOrEmpty(p)))), null);
                    for (int i = 0; i < group.Count; i++)
                    {
                        int gi = g, ii = i;
                        Row(list, group[i], depth + 2, () => list.NotifyRowTapped(gi, ii, group[ii]));
                    }
                }
            }
            else
            {
                for (int i = 0; i < items.Count; i++)
                {
                    int ii = i;
                    Row(list, items[i], depth + 1, () => list.NotifyRowTapped(ii, items[ii]));
                }
            }
            if (items.Count == 0)
            {
                Line(depth + 1, "(empty)", null);
            }
            if (list.FooterElement != null)
            {
                Walk(list.FooterElement, depth + 1, null);
            }
        }

        /// <summary>
        /// A native grid (a gallery's): each item as its adapter makes it, named by its place and showing the texts of
        /// the Forms view inside; a tap clicks the item.
        /// </summary>
        void Grid(Android.Widget.GridView grid, int depth, string id)
        {
            Line(depth, "Grid" + id + ":", null);
            var adapter = (Android.Widget.BaseAdapter)grid.Adapter;
            for (int i = 0; i < adapter.Count; i++)
            {
                // Every item's view is made on each capture, with no old view passed back for
                // reuse. Android's GridView asks its adapter only for the items in sight and hands
                // it views that have scrolled away, to be filled again.
                var native = adapter.GetView(i, null, grid);
                var parts = new List<string>();
                if ((native as Android.Views.ViewGroup)?.GetChildAt(0) is IVisualElementRenderer inside)
                {
                    Walk(inside.Element, 0, parts);
                }
                string name = "item " + (i + 1);
                int ii = i;
                Line(depth + 1, "- " + string.Join(" | ", new[] { name }.Concat(parts.Where(p => !string.IsNullOrEmpty(p)))), null);
                Add(new Target { Text = name, Parts = parts, Priority = 1, Tap = () => grid.PerformItemClick(native, ii, adapter.GetItemId(ii)) });
            }
        }

        void Table(TableView table, int depth, string id)
        {
            Line(depth, "Table" + id + ":", null);
            foreach (var section in table.Root)
            {
                if (!string.IsNullOrEmpty(section.Title))
                {
                    Line(depth + 1, "section: " + section.Title, null);
                }
                foreach (var cell in section)
                {
                    Row(table, cell, depth + 2, () => table.Model.RowSelected(cell));
                }
            }
        }

        /// <summary>
        /// A list row: its cell's native view (the registered cell renderer makes it; a gone view hides the row),
        /// then its texts on one line.
        /// </summary>
        void Row(View list, Cell cell, int depth, Action tap)
        {
            try
            {
                // Android's list makes a row's view when the row comes into sight, and raises ItemAppearing for it then.
                var native = cellViews.GetValue(cell, c =>
                {
                    var made = Registrar.Registered.GetHandlerForObject<CellRenderer>(c)?.GetCell(c, null, null, Forms.Context);
                    (list as IListViewController)?.SendCellAppearing(c);
                    return made;
                });
                if (native != null && native.Visibility == Android.Views.ViewStates.Gone)
                {
                    return;
                }
            }
            catch (Exception e)
            {
                problems.Add("cell renderer for " + cell.GetType().Name + " failed: " + e.GetBaseException().Message);
            }
            bool enabled = cell.IsEnabled && list.IsEnabled;
            var parts = RowParts(cell);
            Line(depth, "- " + string.Join(" | ", parts.Where(p => !string.IsNullOrEmpty(p))) + Id(cell.AutomationId) + (enabled ? "" : " (disabled)"), null);
            Add(new Target
            {
                Id = cell.AutomationId,
                Text = string.Join(" ", parts),
                Parts = parts,
                Priority = 1,
                Enabled = enabled,
                Element = cell,
                Tap = tap,
                ContextActions = cell.ContextActions.Count > 0 ? cell.ContextActions : null,
            });
        }

        List<string> RowParts(Cell cell)
        {
            var parts = new List<string>();
            switch (cell)
            {
                case TextCell textCell:
                    parts.Add(textCell.Text);
                    parts.Add(textCell.Detail);
                    break;
                case SwitchCell switchCell:
                    parts.Add(switchCell.Text + ": " + (switchCell.On ? "on" : "off"));
                    AddInput(new Target { Id = switchCell.AutomationId, Caption = switchCell.Text, Enabled = switchCell.IsEnabled, Element = switchCell });
                    break;
                case EntryCell entryCell:
                    parts.Add(entryCell.Label + ": " + entryCell.Text);
                    AddInput(new Target { Id = entryCell.AutomationId, Text = entryCell.Placeholder, Caption = entryCell.Label, Enabled = entryCell.IsEnabled, Element = entryCell });
                    break;
                case ViewCell viewCell when viewCell.View != null:
                    Walk(viewCell.View, 0, parts);
                    break;
            }
            return parts;
        }
    }
}
