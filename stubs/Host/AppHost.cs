// Stand-in for the Android platform and MainActivity: starts the real App on the UI thread, shows the current
// page as text and uses it as a person would (tap, type, answer an alert, back), and raises pushes and GPS fixes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Android.App;
using Invite.BD.Model.Base;
using Invite.Droid.Services;
using Invite.Interfaces;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.PushNotification;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Invite.Host
{
    public class AppHost : IDisposable
    {
        private static readonly UiThread ui = new UiThread();
        private static AppHost current;

        private readonly List<AlertArguments> alerts = new List<AlertArguments>();
        private readonly List<ActionSheetArguments> sheets = new List<ActionSheetArguments>();
        private Page shownPage;

        public App App { get; private set; }
        public string DataDir { get; }
        public UiThread Ui => ui;

        private static bool initialized;

        private static void Initialize()
        {
            if (initialized)
                return;
            initialized = true;
            ui.AfterWork = () => current?.Sync();
            ui.Invoke(() =>
            {
                Device.PlatformServices = new HostPlatform(ui);
                DependencyService.Register<ISystemResourcesProvider, HostResources>();
                // As on the phone, only a page on the current app's screen stack shows a dialog: not a popped page,
                // nor one of an earlier start (another activity).
                MessagingCenter.Subscribe<Page, AlertArguments>(ui, Page.AlertSignalName, (p, a) => { if (Shows(p)) current.alerts.Add(a); });
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(ui, Page.ActionSheetSignalName, (p, a) => { if (Shows(p)) current.sheets.Add(a); });
            });
        }

        private static bool Shows(Element page)
        {
            while (page.Parent != null)
                page = page.Parent;
            return current != null && page == current.App;
        }

        /// <summary>
        /// Starts the app as the phone does: the app's files live in dataDir, the services are the Droid ones,
        /// App is created with the launch extras, OnStart runs, and the push service issues a token.
        /// </summary>
        public AppHost(string dataDir, IDictionary<string, object> extras = null)
        {
            Initialize();
            DataDir = Path.GetFullPath(dataDir);
            // ConfigService keeps the database in the personal folder, which is HOME/Documents here.
            Directory.CreateDirectory(Path.Combine(DataDir, "Documents"));
            Environment.SetEnvironmentVariable("HOME", DataDir);
            string contacts = Path.Combine(DataDir, Xamarin.Contacts.AddressBook.FileName);
            if (!File.Exists(contacts))
                File.Copy(Path.Combine(AppContext.BaseDirectory, Xamarin.Contacts.AddressBook.FileName), contacts);

            ui.Invoke(() =>
            {
                current = this;
                // A fresh phone: no open dialog, every permission granted, no GPS fix.
                Dialog.Showing.Clear();
                ui.Unhandled.Clear();
                Plugin.Permissions.CrossPermissions.Current.Refused.Clear();
                CrossGeolocator.Current.Fix = null;
                Xamarin.Forms.Forms.Context = new Android.Content.Context(DataDir);
                // Fresh instances for each start, as in a new process.
                DependencyService.Register<IConfig, ConfigService>();
                DependencyService.Register<IWaiting, WaitService>();
                DependencyService.Register<IContactService, ContactService>();
                App = new App(extras ?? new Dictionary<string, object>());
                Application.Current = App;
                App.SendStart();
            });
            Thread.Sleep(150);
            ui.Invoke(() => CrossPushNotification.Current.RegisterForPushNotifications());
        }

        /// <summary>The page on screen: the navigation page's current page, and a tabbed page's current tab.</summary>
        public Page CurrentPage => ui.Invoke(() => Top());

        private Page NavigationTop() => (App.MainPage as NavigationPage)?.CurrentPage ?? App.MainPage;

        private Page Top()
        {
            Page page = NavigationTop();
            while (page is IPageContainer<Page> container && container.CurrentPage != null)
                page = container.CurrentPage;
            return page;
        }

        /// <summary>Sends Appearing and Disappearing when the page on screen changes, as the platform does.</summary>
        private void Sync()
        {
            if (App?.MainPage == null)
                return;
            foreach (Page page in AllPages(App.MainPage))
                ((IVisualElementController)page).IsPlatformEnabled = true;
            Page top = Top();
            if (top != shownPage)
            {
                Page old = shownPage;
                shownPage = top;
                old?.SendDisappearing();
                top?.SendAppearing();
            }
        }

        private static IEnumerable<Page> AllPages(Page page)
        {
            yield return page;
            IEnumerable<Page> children = page is NavigationPage nav ? nav.Navigation.NavigationStack
                : page is TabbedPage tabs ? tabs.Children : Enumerable.Empty<Page>();
            foreach (Page child in children)
                foreach (Page p in AllPages(child))
                    yield return p;
        }

        public bool Busy => ui.Invoke(() => Dialog.Showing.Count > 0);

        public List<Exception> Unhandled => ui.Unhandled;

        // ---- what the screen shows ----

        public string Screen() => ui.Invoke(Render);

        private string Render()
        {
            var sb = new StringBuilder();
            Page nav = NavigationTop();
            Page top = Top();
            sb.AppendLine($"== {top.GetType().Name}: {top.Title} ==");
            if (nav is TabbedPage tabs)
                sb.AppendLine("tabs: " + string.Join(" | ", tabs.Children.Select(c => c == tabs.CurrentPage ? $"[{c.Title}]" : c.Title)));
            foreach (ToolbarItem item in ToolbarItems())
                sb.AppendLine("toolbar: " + (item.Text ?? item.IconImageSource?.ToString()));
            if (top is ContentPage content && content.Content != null)
                RenderView(content.Content, sb, "");
            if (Dialog.Showing.Count > 0)
                sb.AppendLine("[busy]");
            foreach (AlertArguments a in PendingAlerts())
                sb.AppendLine($"alert: {a.Title} / {a.Message} [{a.Accept}] [{a.Cancel}]");
            foreach (ActionSheetArguments s in PendingSheets())
                sb.AppendLine($"sheet: {s.Title} " + string.Join(" ", s.Buttons.Concat(new[] { s.Destruction, s.Cancel }).Where(b => b != null).Select(b => $"[{b}]")));
            return sb.ToString();
        }

        private IEnumerable<ToolbarItem> ToolbarItems() =>
            NavigationTop().ToolbarItems.Concat(Top() != NavigationTop() ? Top().ToolbarItems : Enumerable.Empty<ToolbarItem>());

        private IEnumerable<AlertArguments> PendingAlerts() => alerts.Where(a => !a.Result.Task.IsCompleted);
        private IEnumerable<ActionSheetArguments> PendingSheets() => sheets.Where(a => !a.Result.Task.IsCompleted);

        private static string Name(Element e) => e.StyleId ?? "";

        private void RenderView(Element element, StringBuilder sb, string indent)
        {
            if (element is VisualElement ve && !ve.IsVisible)
                return;
            string line = Describe(element);
            if (line != null)
                sb.AppendLine(indent + line);
            if (element is ListView list)
            {
                foreach (Cell cell in Rows(list))
                    sb.AppendLine(indent + "  row: " + RowText(cell));
                return;
            }
            foreach (Element child in Children(element))
                RenderView(child, sb, indent);
        }

        private static IEnumerable<Element> Children(Element element) => element switch
        {
            ContentView cv => cv.Content != null ? new Element[] { cv.Content } : new Element[0],
            ScrollView sv => sv.Content != null ? new Element[] { sv.Content } : new Element[0],
            Layout<View> layout => layout.Children,
            ViewCell cell => cell.View != null ? new Element[] { cell.View } : new Element[0],
            _ => new Element[0],
        };

        /// <summary>Text worth showing: not empty and not only icon-font glyphs (private use code points).</summary>
        private static bool Shown(string text) =>
            text != null && text.Any(c => !char.IsWhiteSpace(c) && (c < '\uE000' || c > '\uF8FF'));

        private static string LabelText(Label label) =>
            label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;

        private static string Describe(Element e) => e switch
        {
            Label l => !Shown(LabelText(l)) ? null : (Tappable(l) != null ? "link: " : "label: ") + LabelText(l),
            Entry en => $"entry {Name(en)}: {en.Text}" + (string.IsNullOrEmpty(en.Placeholder) ? "" : $" ({en.Placeholder})"),
            Editor ed => $"editor {Name(ed)}: {ed.Text}",
            SearchBar sb => $"search {Name(sb)}: {sb.Text}",
            Button b => "button: " + b.Text,
            Switch s => $"switch {Name(s)}: " + (s.IsToggled ? "on" : "off"),
            DatePicker d => $"date {Name(d)}: {d.Date:yyyy-MM-dd}",
            TimePicker t => $"time {Name(t)}: {t.Time:hh\\:mm}",
            Picker p => $"picker {Name(p)}: {p.SelectedItem}",
            Image i => i.Source == null ? null : $"image {Name(i)}",
            ListView lv => $"list {Name(lv)}:",
            ActivityIndicator a => a.IsRunning ? "loading" : null,
            _ => null,
        };

        private static IEnumerable<Cell> Rows(ListView list)
        {
            var items = list.TemplatedItems;
            for (int i = 0; i < items.Count; i++)
                yield return items[i];
        }

        private static string RowText(Cell cell)
        {
            if (cell is TextCell tc)
                return tc.Text + (string.IsNullOrEmpty(tc.Detail) ? "" : " | " + tc.Detail);
            var sb = new StringBuilder();
            foreach (Label l in Descendants(cell).OfType<Label>().Where(Visible))
                if (Shown(LabelText(l)))
                    sb.Append(sb.Length > 0 ? " | " : "").Append(LabelText(l));
            return sb.ToString().Replace("\n", " / ");
        }

        private static bool Visible(Element e)
        {
            for (Element p = e; p != null && !(p is Cell) && !(p is Page); p = p.Parent)
                if (p is VisualElement v && !v.IsVisible)
                    return false;
            return true;
        }

        private static IEnumerable<Element> Tree(Element root) =>
            root == null ? Enumerable.Empty<Element>() : new[] { root }.Concat(Descendants(root));

        private static IEnumerable<Element> Descendants(Element element)
        {
            foreach (Element child in Children(element))
            {
                yield return child;
                foreach (Element d in Descendants(child))
                    yield return d;
            }
        }

        /// <summary>The view whose tap recognizer a tap on this view reaches: itself or a parent.</summary>
        private static View Tappable(View view)
        {
            for (Element e = view; e is View v; e = e.Parent)
                if (v.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                    return v;
            return null;
        }

        // ---- using it ----

        /// <summary>
        /// Taps what shows this text: a button, a tappable label, a toolbar item, a tab or a list row. "A > B" taps
        /// the button or tappable label B ("*": the first one) inside the first list row that contains A, or inside
        /// the block around the label A.
        /// </summary>
        public void Tap(string text) => Do(() =>
        {
            string[] parts = text.Split(" > ");
            if (parts.Length == 2)
            {
                TapInside(FindRowOrBlock(parts[0]), parts[1]);
                return;
            }
            Element root = (Top() as ContentPage)?.Content;
            List<Element> all = Tree(root).Where(Visible).ToList();
            Button button = all.OfType<Button>().FirstOrDefault(b => b.Text == text && b.IsEnabled);
            if (button != null) { ((IButtonController)button).SendClicked(); return; }
            Label link = all.OfType<Label>().FirstOrDefault(l => LabelText(l) == text && Tappable(l) != null);
            if (link != null) { SendTap(link); return; }
            ToolbarItem tool = ToolbarItems().FirstOrDefault(t => t.Text == text);
            if (tool != null) { ((IMenuItemController)tool).Activate(); return; }
            if (NavigationTop() is TabbedPage tabs && tabs.Children.FirstOrDefault(c => c.Title == text) is Page tab)
            { tabs.CurrentPage = tab; return; }
            var row = FindRow(text) ?? throw new InvalidOperationException($"nothing to tap shows '{text}'");
            row.list.NotifyRowTapped(row.index, row.cell);
        });

        /// <summary>A list row that contains the text, else the innermost layout around a label with that text that holds something else to tap.</summary>
        private Element FindRowOrBlock(string text)
        {
            Element root = (Top() as ContentPage)?.Content;
            if (FindRow(text) is { } row)
                return row.cell;
            Label label = Tree(root).OfType<Label>().FirstOrDefault(l => Visible(l) && LabelText(l) == text)
                ?? throw new InvalidOperationException($"nothing shows '{text}'");
            for (Element e = label.Parent; e != null && !(e is Page); e = e.Parent)
                if (Descendants(e).Any(d => d is Button || (d != label && d is Label l && Tappable(l) != null)))
                    return e;
            throw new InvalidOperationException($"nothing to tap around '{text}'");
        }

        /// <summary>Taps the button or tappable label with this text ("*": the first one) inside the element.</summary>
        private static void TapInside(Element container, string text)
        {
            View target = Descendants(container).OfType<View>().FirstOrDefault(v => Visible(v) && v.IsEnabled
                && ((v is Button b && (b.Text == text || text == "*")) || (v is Label l && (LabelText(l) == text || text == "*") && Tappable(l) != null)))
                ?? throw new InvalidOperationException($"nothing to tap shows '{text}' there");
            if (target is Button button)
                ((IButtonController)button).SendClicked();
            else
                SendTap(target);
        }

        private static void SendTap(View view)
        {
            View target = Tappable(view);
            foreach (TapGestureRecognizer g in target.GestureRecognizers.OfType<TapGestureRecognizer>())
                g.SendTapped(target);
        }

        /// <summary>The first visible list row that contains the text; null when none does.</summary>
        private (ListView list, Cell cell, int index)? FindRow(string text)
        {
            Element root = (Top() as ContentPage)?.Content;
            foreach (ListView list in Tree(root).OfType<ListView>().Where(Visible))
            {
                var cells = Rows(list).ToList();
                int i = cells.FindIndex(c => RowText(c).Contains(text));
                if (i >= 0)
                    return (list, cells[i], i);
            }
            return null;
        }

        /// <summary>Sets the input named by x:Name or placeholder: an entry's, editor's or search bar's text, a date, a time, a switch (on/off) or a picker's item.</summary>
        public void Type(string name, string value) => Do(() =>
        {
            object found = Top().FindByName(name) ?? NavigationTop().FindByName(name)
                ?? Tree((Top() as ContentPage)?.Content).OfType<InputView>().FirstOrDefault(i => Visible(i) && i.Placeholder == name)
                ?? throw new InvalidOperationException($"no input named '{name}'");
            // As on the phone: a disabled input takes nothing; the input takes the focus, gets its value, and loses the focus when done.
            var view = found as VisualElement;
            if (view != null && !view.IsEnabled)
                throw new InvalidOperationException($"'{name}' is disabled");
            view?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            switch (found)
            {
                case InputView input: input.Text = value; break;
                case DatePicker date: date.Date = DateTime.Parse(value); break;
                case TimePicker time: time.Time = TimeSpan.Parse(value); break;
                case Switch sw: sw.IsToggled = value == "on"; break;
                case Picker picker: picker.SelectedItem = picker.Items.First(i => i == value); break;
                default: throw new InvalidOperationException($"'{name}' takes no input");
            }
            view?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
        });

        /// <summary>Shows every row of the named list (or of all lists) as scrolling does, so the page can load more.</summary>
        public void Scroll(string name = null) => Do(() =>
        {
            Element root = (Top() as ContentPage)?.Content;
            foreach (ListView list in Tree(root).OfType<ListView>().Where(l => Visible(l) && (name == null || Name(l) == name)))
                foreach (Cell cell in Rows(list).ToList())
                    list.SendCellAppearing(cell);
        });

        /// <summary>Presses a button of the pending alert or action sheet.</summary>
        public void Answer(string button) => Do(() =>
        {
            AlertArguments alert = PendingAlerts().FirstOrDefault(a => a.Accept == button || a.Cancel == button);
            if (alert != null) { alert.SetResult(alert.Accept == button); return; }
            ActionSheetArguments sheet = PendingSheets().FirstOrDefault(s => s.Buttons.Contains(button) || s.Cancel == button || s.Destruction == button)
                ?? throw new InvalidOperationException($"no alert or sheet offers '{button}'");
            sheet.SetResult(button);
        });

        /// <summary>The phone's back button.</summary>
        public void Back() => Do(() =>
        {
            if (!App.MainPage.SendBackButtonPressed())
                Console.WriteLine("back: the app would close");
        });

        /// <summary>A push with this evento, received while the app runs or opened from the tray.</summary>
        public void Push(string evento, bool opened)
        {
            var data = new Dictionary<string, object>();
            if (evento != null)
                data["evento"] = evento;
            Do(() =>
            {
                if (opened)
                    CrossPushNotification.Current.RaiseNotificationOpened(data);
                else
                    CrossPushNotification.Current.RaiseNotificationReceived(data);
            });
        }

        /// <summary>The GPS fix (null: none).</summary>
        public void Gps(double? latitude, double? longitude) =>
            CrossGeolocator.Current.Fix = latitude == null ? null : new Position { Latitude = latitude.Value, Longitude = longitude.Value };

        /// <summary>Waits until the screen shows the text; throws with the screen after the timeout.</summary>
        public string WaitFor(string text, int seconds = 15) => Wait(screen => screen.Contains(text), $"'{text}' did not show", seconds);

        /// <summary>Waits until the screen no longer shows the text.</summary>
        public string WaitGone(string text, int seconds = 15) => Wait(screen => !screen.Contains(text), $"'{text}' did not go", seconds);

        private string Wait(Func<string, bool> done, string failure, int seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            string screen;
            while (!done(screen = Screen()))
            {
                if (DateTime.Now > end)
                    throw new TimeoutException($"{failure}; the screen:\n{screen}");
                Thread.Sleep(50);
            }
            return screen;
        }

        /// <summary>Waits until the busy overlay is gone and the UI thread is idle.</summary>
        public string Idle(int seconds = 15)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            Thread.Sleep(100);
            while (Busy)
            {
                if (DateTime.Now > end)
                    throw new TimeoutException("still busy:\n" + Screen());
                Thread.Sleep(50);
            }
            Thread.Sleep(100);
            return Screen();
        }

        private void Do(Action action) => ui.Invoke(action);

        public void Dispose()
        {
            ui.Invoke(() =>
            {
                foreach (var a in PendingAlerts().ToList()) a.SetResult(false);
                foreach (var s in PendingSheets().ToList()) s.SetResult(null);
                if (current == this)
                    current = null;
                Application.Current = null;
            });
        }
    }
}
