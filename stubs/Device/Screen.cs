// Stand-in for the phone's screen and touch: the top page as text lines, and the console's commands
// acting on what it shows. Also sends pages Appearing/Disappearing as a renderer would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PelleLor.SPS.MBL.Effects;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace SpsDevice
{
    public sealed class Screen
    {
        private sealed class Target
        {
            public string[] Texts;
            public Action Tap;
            public bool Matches(string text) => Texts.Any(t => t.Equals(text, StringComparison.OrdinalIgnoreCase)
                || t.IndexOfAny(new[] { ' ', '/' }) < 0 && Path.GetFileNameWithoutExtension(t).Equals(text, StringComparison.OrdinalIgnoreCase));
        }

        private sealed class Row
        {
            public ListView List;
            public int Index;
            public Cell Cell;
            public View View;
            public readonly List<string> Parts = new List<string>();
            public readonly List<Target> Targets = new List<Target>();
        }

        private static List<Page> _shown = new List<Page>();

        private readonly List<string> _lines = new List<string>();
        private readonly List<Target> _targets = new List<Target>();
        private readonly List<Row> _rows = new List<Row>();
        private readonly List<ListView> _lists = new List<ListView>();
        private readonly List<(string Name, View View)> _inputs = new List<(string, View)>();
        private readonly Dictionary<Element, string> _names = new Dictionary<Element, string>();
        private TabbedPage _tabs;
        private int _unnamed;

        private Screen()
        {
            var app = Application.Current;
            var popups = PopupNavigation.Instance.PopupStack;
            var modals = app?.MainPage?.Navigation.ModalStack;
            // Only the topmost popup, or else the topmost modal page, or else the main page is
            // printed and takes commands; pages underneath are not listed.
            Page root = popups.Count > 0 ? popups[popups.Count - 1] : modals?.Count > 0 ? modals[modals.Count - 1] : app?.MainPage;
            if (root == null)
            {
                _lines.Add("(no page)");
                return;
            }
            var kind = popups.Count > 0 ? "popup " : modals?.Count > 0 ? "modal " : "";
            var chain = new List<Page>();
            for (var page = root; page != null; page = Inner(page))
                chain.Add(page);
            if (chain.OfType<MasterDetailPage>().FirstOrDefault() is MasterDetailPage menu && menu.IsPresented)
            {
                chain = new List<Page> { menu.Master };
                kind = "menu ";
            }
            var top = chain.LastOrDefault(p => !(p is NavigationPage) && !(p is MasterDetailPage)) ?? root;
            _tabs = chain.OfType<TabbedPage>().FirstOrDefault();
            var title = (_tabs ?? top).Title;
            _lines.Add($"=== {kind}{(string.IsNullOrEmpty(title) ? top.GetType().Name : title)} ===");
            var toolbar = chain.SelectMany(p => p.ToolbarItems).ToList();
            if (toolbar.Count > 0)
            {
                _lines.Add("toolbar: " + string.Join(" ", toolbar.Select(t => $"[{t.Text ?? Source(t.IconImageSource)}]")));
                _targets.AddRange(toolbar.Select(t => new Target
                {
                    Texts = new[] { t.Text ?? "", Source(t.IconImageSource) },
                    Tap = () => { if (t.IsEnabled) ((IMenuItemController)t).Activate(); }
                }));
            }
            if (_tabs != null)
                _lines.Add("tabs: " + string.Join("  ", _tabs.Children.Select((p, i) => $"{i + 1} {p.Title}" + (p == _tabs.CurrentPage ? " (shown)" : ""))));
            foreach (var page in chain)
                foreach (var field in page.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public))
                    if (field.GetValue(page) is Element element)
                        _names[element] = field.Name;
            Walk(top, null);
        }

        private static Page Inner(Page page) => page is MasterDetailPage m ? m.Detail
            : page is NavigationPage n ? n.CurrentPage : page is TabbedPage t ? t.CurrentPage : null;

        private static string Source(ImageSource source) => source is FileImageSource file ? Path.GetFileName(file.File)
            : source is UriImageSource uri ? uri.Uri?.ToString() : source == null ? "" : "(image)";

        private void Add(Row row, string kind, string text)
        {
            if (row != null)
                row.Parts.Add(text);
            else
                _lines.Add($"{kind}: {text}");
        }

        private void Walk(Element element, Row row)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            var lines = row?.Parts ?? _lines;
            var start = lines.Count;
            var texts = new List<string>();
            switch (element)
            {
                case Label label:
                    var text = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
                    if (!string.IsNullOrWhiteSpace(text))
                    {
                        Add(row, "label", text);
                        texts.Add(text);
                    }
                    break;
                case Button button:
                    var caption = button.Text ?? Source(button.ImageSource);
                    Add(row, "button", row != null ? $"[{caption}]" : caption + (button.IsEnabled ? "" : " (disabled)"));
                    (row?.Targets ?? _targets).Add(new Target { Texts = new[] { caption }, Tap = () => { if (button.IsEnabled) button.SendClicked(); } });
                    break;
                case InputView input when input is Entry || input is Editor:
                    var placeholder = (input as Entry)?.Placeholder ?? (input as Editor)?.Placeholder;
                    var name = _names.TryGetValue(input, out var n) ? n : string.IsNullOrEmpty(placeholder) ? Unnamed(row) : placeholder;
                    var value = (input as Entry)?.Text ?? (input as Editor)?.Text ?? "";
                    if (row == null)
                        _inputs.Add((name, input));
                    Add(row, input is Entry ? $"entry {name}" : $"editor {name}", (input as Entry)?.IsPassword == true ? new string('*', value.Length) : value);
                    break;
                case Picker picker:
                    var pickerName = _names.TryGetValue(picker, out var pn) ? pn : string.IsNullOrEmpty(picker.Title) ? Unnamed(row) : picker.Title;
                    if (row == null)
                        _inputs.Add((pickerName, picker));
                    Add(row, $"picker {pickerName}", (picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "(none)")
                        + " (" + string.Join(", ", picker.Items.Select((item, i) => $"{i + 1} {item}")) + ")");
                    break;
                case Image image:
                    var source = Source(image.Source);
                    Add(row, "image", source);
                    texts.Add(source);
                    break;
                case ActivityIndicator busy:
                    if (busy.IsRunning)
                        Add(row, "busy", "...");
                    break;
                case PelleLor.SPS.MBL.Controls.LocalPDFReader pdf:
                    Add(row, "document", pdf.Path + (File.Exists(pdf.Path) ? "" : " (no such file)"));
                    break;
                case ListView list when row == null:
                    WalkList(list);
                    break;
                default:
                    var children = element is Grid ? element.LogicalChildren.OrderBy(Grid.GetRow).ThenBy(Grid.GetColumn) : element.LogicalChildren.AsEnumerable();
                    foreach (var child in children.ToList())
                        Walk(child, row);
                    for (var i = start; i < lines.Count; i++)
                        texts.Add(row != null ? lines[i].Trim('[', ']') : lines[i].Substring(lines[i].IndexOf(": ") + 2));
                    break;
            }
            var tap = TapOf(element);
            if (tap == null || texts.Count == 0)
                return;
            (row?.Targets ?? _targets).Add(new Target { Texts = texts.ToArray(), Tap = tap });
            for (var i = start; i < lines.Count; i++)
                lines[i] = row != null ? $"[{lines[i].Trim('[', ']')}]" : lines[i].EndsWith(" (tap)") ? lines[i] : lines[i] + " (tap)";
        }

        // An input with neither x:Name nor placeholder is named by its number among such inputs.
        private string Unnamed(Row row) => row != null ? "" : (++_unnamed).ToString();

        private static Action TapOf(Element element)
        {
            // Only the first TapGestureRecognizer is used, and one command fires it whatever its
            // NumberOfTapsRequired, while Xamarin.Forms waits for that many taps.
            if (element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer gesture)
                return () => gesture.SendTapped(view);
            return Press(element, LongPressedEffect.ShortClickCommandProperty, LongPressedEffect.ShortClickCommandParameterProperty);
        }

        private static Action Press(Element element, BindableProperty command, BindableProperty parameter)
        {
            if (!(element.GetValue(command) is System.Windows.Input.ICommand cmd))
                return null;
            var value = element.GetValue(parameter);
            return () => { if (cmd.CanExecute(value)) cmd.Execute(value); };
        }

        private void WalkList(ListView list)
        {
            _lists.Add(list);
            _lines.Add("list" + (list.IsRefreshing ? " (refreshing)" : "") + ":");
            if (list.HeaderElement != null)
                Walk(list.HeaderElement, null);
            var before = _rows.Count;
            var flow = list.GetType().GetProperty("FlowColumnTemplate") != null;
            // Every templated item gets a row here, while a real ListView only realizes and shows
            // the cells scrolled into view.
            for (var i = 0; i < list.TemplatedItems.Count; i++)
            {
                var cell = list.TemplatedItems[i];
                var view = (cell as ViewCell)?.View;
                foreach (var item in flow ? view?.LogicalChildren.OfType<View>() ?? Enumerable.Empty<View>() : new[] { view })
                {
                    var row = new Row { List = list, Index = i, Cell = cell, View = item };
                    _rows.Add(row);
                    if (item != null)
                        Walk(item, row);
                    else if (cell is TextCell textCell)
                        row.Parts.AddRange(new[] { textCell.Text, textCell.Detail }.Where(t => !string.IsNullOrEmpty(t)));
                    _lines.Add($"  {_rows.Count}. {string.Join(" | ", row.Parts)}");
                }
            }
            if (_rows.Count == before)
                _lines.Add("  (empty)");
            if (list.FooterElement != null)
                Walk(list.FooterElement, null);
        }

        /// <summary>Sends Disappearing to pages no longer shown and Appearing to pages now shown; true if any changed.</summary>
        public static bool SyncAppearing() => Phone.Main.Invoke(() =>
        {
            var shown = new List<Page>();
            var app = Application.Current;
            var modals = app?.MainPage?.Navigation.ModalStack;
            for (var page = modals?.Count > 0 ? modals[modals.Count - 1] : app?.MainPage; page != null; page = Inner(page))
            {
                shown.Add(page);
                if (page is MasterDetailPage menu && menu.Master != null)
                    shown.Add(menu.Master);
            }
            shown.AddRange(PopupNavigation.Instance.PopupStack);
            var changed = !shown.SequenceEqual(_shown);
            foreach (var page in _shown.Except(shown).Reverse())
                page.SendDisappearing();
            foreach (var page in shown.Except(_shown))
            {
                page.IsPlatformEnabled = true;
                page.SendAppearing();
            }
            _shown = shown;
            return changed;
        });

        /// <summary>Waits until the app is idle with the pages it shows appeared.</summary>
        public static void Settle()
        {
            do
                Phone.Main.WaitIdle();
            while (SyncAppearing());
        }

        public static void Print()
        {
            foreach (var line in Phone.Main.Invoke(() => new Screen()._lines))
                Phone.Print(line);
        }

        /// <summary>Runs one command of the device's table on the main thread.</summary>
        public static void Run(string line) => Phone.Main.Invoke(() =>
        {
            var screen = new Screen();
            var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            var rest = words.Length > 1 ? words[1].Trim() : "";
            var number = int.TryParse(rest.Split(' ')[0], out var n) ? n : 0;
            var error = screen.Do(words.Length > 0 ? words[0].ToLowerInvariant() : "", rest, number);
            if (error != null)
                Phone.Print(error);
            return 0;
        });

        private string Do(string command, string rest, int number)
        {
            var row = number >= 1 && number <= _rows.Count ? _rows[number - 1] : null;
            switch (command)
            {
                case "type":
                    var entry = Find(rest, v => v is Entry || v is Editor, out var text);
                    if (entry == null)
                        return "No entry or editor named that.";
                    if (entry is Entry e)
                        e.Text = text;
                    else
                        ((Editor)entry).Text = text;
                    return null;
                case "pick":
                    var picker = Find(rest, v => v is Picker, out var index) as Picker;
                    if (picker == null || !int.TryParse(index, out var i) || i < 1 || i > picker.Items.Count)
                        return "Usage: pick NAME N, with a picker NAME and an item N it shows.";
                    picker.SelectedIndex = i - 1;
                    return null;
                case "tap":
                    var target = _targets.FirstOrDefault(t => t.Matches(rest));
                    if (target == null)
                        return $"Nothing to tap called '{rest}'.";
                    target.Tap();
                    return null;
                case "row":
                    if (row == null)
                        return "No such row.";
                    var inRow = rest.Split(' ', 2).Skip(1).FirstOrDefault()?.Trim();
                    if (string.IsNullOrEmpty(inRow))
                        row.List.NotifyRowTapped(row.Index, row.Cell);
                    else if (row.Targets.FirstOrDefault(t => t.Matches(inRow)) is Target rowTarget)
                        rowTarget.Tap();
                    else
                        return $"Nothing to tap called '{inRow}' in row {number}.";
                    return null;
                case "press":
                case "longpress":
                    var press = row?.View == null ? null : new[] { (Element)row.View }.Concat(row.View.Descendants())
                        .Select(el => command == "press"
                            ? Press(el, LongPressedEffect.ShortClickCommandProperty, LongPressedEffect.ShortClickCommandParameterProperty)
                            : Press(el, LongPressedEffect.LongClickCommandProperty, LongPressedEffect.LongClickCommandParameterProperty))
                        .FirstOrDefault(a => a != null);
                    if (press == null)
                        return $"Item {number} takes no {command}.";
                    press();
                    return null;
                case "pull":
                    var pulled = _lists.FirstOrDefault(l => l.IsPullToRefreshEnabled);
                    if (pulled == null)
                        return "No list here refreshes by pulling.";
                    pulled.BeginRefresh();
                    return null;
                case "more":
                    if (_rows.Count == 0)
                        return "No list rows here.";
                    var last = _rows.Last(r => r.List == _rows[0].List);
                    // Only this command raises ItemAppearing, and only for the last row of the
                    // first list on the page, as scrolling to its end would. Xamarin.Forms raises
                    // it for each cell as it comes into view, so code that loads more items on
                    // ItemAppearing does so only when asked here.
                    last.List.SendCellAppearing(last.Cell);
                    return null;
                case "tab":
                    if (_tabs == null || number < 1 || number > _tabs.Children.Count)
                        return "No such tab.";
                    _tabs.CurrentPage = _tabs.Children[number - 1];
                    return null;
                case "menu":
                    if (!(Application.Current.MainPage is MasterDetailPage menu) || Application.Current.MainPage.Navigation.ModalStack.Count > 0)
                        return "No side menu here.";
                    menu.IsPresented = true;
                    return null;
                case "back":
                    return Back();
                default:
                    return "Commands: type NAME TEXT | tap TEXT | row N [TEXT] | longpress N | press N | pick NAME N | pull | more | tab N | menu | back | quit";
            }
        }

        /// <summary>Finds the input whose name (or placeholder) is the longest start of the words; the rest is returned.</summary>
        private View Find(string words, Func<View, bool> kind, out string rest)
        {
            foreach (var (name, view) in _inputs.Where(i => kind(i.View) && i.Name.Length > 0).OrderByDescending(i => i.Name.Length))
                if (words.StartsWith(name, StringComparison.OrdinalIgnoreCase) && (words.Length == name.Length || words[name.Length] == ' '))
                {
                    rest = words.Substring(name.Length).TrimStart();
                    return view;
                }
            rest = null;
            return null;
        }

        private static string Back()
        {
            var app = Application.Current;
            var popups = PopupNavigation.Instance.PopupStack;
            var modals = app.MainPage.Navigation.ModalStack;
            // The top popup is popped without asking its back-button handler, whereas
            // Rg.Plugins.Popup on Android keeps the popup open when its OnBackButtonPressed
            // returns true.
            if (popups.Count > 0)
                PopupNavigation.Instance.PopAsync();
            else if (modals.Count > 0)
            {
                if (!modals[modals.Count - 1].SendBackButtonPressed())
                    app.MainPage.Navigation.PopModalAsync();
            }
            else if (app.MainPage is MasterDetailPage menu && menu.IsPresented)
                menu.IsPresented = false;
            else if (!app.MainPage.SendBackButtonPressed())
                return "Nothing to go back to.";
            return null;
        }
    }
}
