// Stand-in for the phone: it boots the Android host stand-in, starts the app's launcher activity (or
// MainActivity with a shared file or a link), shows the current page as text and takes touches. The
// console front (Program.cs) and the tests drive the same API.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using Renderers = Xamarin.Forms.Platform.Android.Renderers;
using Host = AndroidHost.Device;

namespace Phone
{
    public class Phone : IDisposable
    {
        /// <summary>The device UI requests that wait for the user's answer; the rest are only shown.</summary>
        public static readonly string[] Questions = { "confirm", "prompt", "action-sheet", "permission", "pick-photo", "pick-file", "pick-document", "time" };

        /// <summary>Each device UI request as "kind: detail", in order.</summary>
        public List<string> Events { get; } = new List<string>();

        /// <summary>The answers the user gives, in order, when no console is attached.</summary>
        public ConcurrentQueue<string> Answers { get; } = new ConcurrentQueue<string>();

        public Phone(string dataFolder, string microphoneFile = null, Func<string, string, string> deviceUi = null)
        {
            Host.Boot(dataFolder, Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml"));
            Host.MicrophoneFile = microphoneFile;
            DeviceRequests.Handler = (kind, detail) =>
            {
                lock (Events) Events.Add(kind + ": " + detail);
                if (deviceUi != null) return deviceUi(kind, detail);
                return Questions.Contains(kind) && Answers.TryDequeue(out var answer) ? answer : null;
            };
            // The app's Android head is loaded, as the device installs it.
            typeof(Mobile3.Droid.MainActivity).Assembly.GetTypes();
        }

        /// <summary>The launcher starts the app, or an intent (a shared file, a link) starts the activity that takes it.</summary>
        public void Start(string send = null, string view = null)
        {
            Intent intent = null;
            if (send != null)
            {
                intent = new Intent(Intent.ActionSend);
                intent.PutExtra(Intent.ExtraStream, Android.Net.Uri.Parse(send));
            }
            else if (view != null)
            {
                intent = new Intent(Intent.ActionView) { Data = Android.Net.Uri.Parse(view) };
            }
            var type = intent == null ? Host.LauncherActivity() : typeof(Mobile3.Droid.MainActivity).Assembly.GetTypes()
                .First(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action)));
            Host.MainThread.Invoke(() => Host.Start(type, intent));
            Settle();
        }

        public Activity Activity => Host.Top;
        public bool IsClosed => Host.Activities.Count == 0;
        public Page Page => ShownPages.Current;

        /// <summary>Waits until the main thread has had nothing to do for a while.</summary>
        public void Settle(int quietMs = 200, int timeoutMs = 10000)
        {
            var clock = Stopwatch.StartNew();
            var quiet = Stopwatch.StartNew();
            while (clock.ElapsedMilliseconds < timeoutMs)
            {
                if (!Host.MainThread.IsIdle) quiet.Restart();
                else if (quiet.ElapsedMilliseconds >= quietMs) return;
                Thread.Sleep(10);
            }
        }

        /// <summary>Waits for a condition, checked on the main thread.</summary>
        public bool WaitFor(Func<bool> condition, int timeoutMs = 15000)
        {
            var clock = Stopwatch.StartNew();
            while (clock.ElapsedMilliseconds < timeoutMs)
            {
                if (Host.MainThread.Invoke(condition)) return true;
                Thread.Sleep(20);
            }
            return false;
        }

        public T OnMain<T>(Func<T> function) => Host.MainThread.Invoke(function);

        public void OnMain(Action action)
        {
            Host.MainThread.Invoke(action);
            Settle();
        }

        // The touches.

        public void Tap(string nameOrText) => OnMain(() =>
        {
            var dialog = Host.OpenDialogs.LastOrDefault(d => d.Buttons.Any(b => Matches(b, nameOrText)));
            if (dialog != null)
            {
                dialog.Press(dialog.Buttons.First(b => Matches(b, nameOrText)));
                return;
            }
            var native = NativeViews().FirstOrDefault(v => Matches(IdName(v), nameOrText));
            if (native != null)
            {
                native.PerformClick();
                return;
            }
            var element = Find(nameOrText);
            if (element is VisualElement visual && Renderers.Of(visual)?.View.Descendants().FirstOrDefault(v => v.HasClickHandlers) is Android.Views.View clickable)
            {
                clickable.PerformClick();
                return;
            }
            switch (element)
            {
                // A Button tapped here raises only Clicked, whereas a real touch on Android raises
                // Pressed and Released before Clicked, so handlers of those two events never run.
                case Button button: ((IButtonController)button).SendClicked(); break;
                case CheckBox box: box.IsChecked = !box.IsChecked; break;
                case Switch toggle: toggle.IsToggled = !toggle.IsToggled; break;
                case Cell cell:
                    var list = (ListView)cell.Parent;
                    var index = ((ITemplatedItemsView<Cell>)list).TemplatedItems.GetGlobalIndexOfItem(cell.BindingContext);
                    list.NotifyRowTapped(index, cell);
                    break;
                default:
                    throw new InvalidOperationException("Nothing to tap: " + nameOrText);
            }
        });

        /// <summary>
        /// The whole text is set in one assignment, so TextChanged fires once and Focused,
        /// Unfocused and Completed are not raised, unlike typing on a device, where each keystroke
        /// changes the text.
        /// </summary>
        public void Type(string name, string text) => OnMain(() => ((InputView)Find(name)).Text = text);
        public void Toggle(string name) => Tap(name);
        /// <summary>
        /// The index is set directly and no choice dialog is shown, whereas on a device the picker
        /// opens a dialog before the selection changes.
        /// </summary>
        public void Pick(string name, int index) => OnMain(() => ((Picker)Find(name)).SelectedIndex = index);

        /// <summary>
        /// The value jumps to its target in one step between DragStarted and DragCompleted, whereas
        /// a finger drag on a device passes through intermediate values, each of which raises
        /// ValueChanged.
        /// </summary>
        public void Slide(string name, double value) => OnMain(() =>
        {
            var slider = (Slider)Find(name);
            ((ISliderController)slider).SendDragStarted();
            slider.Value = value;
            ((ISliderController)slider).SendDragCompleted();
        });

        public void Back() => OnMain(() => Activity?.OnBackPressed());

        /// <summary>The action bar's up arrow, a menu item.</summary>
        public void Up() => OnMain(() => Activity?.OnMenuItemSelected(0, new HomeItem()));

        class HomeItem : Android.Views.IMenuItem
        {
            public int ItemId => Android.Resource.Id.Home;
        }

        public void Home() => OnMain(() => Activity?.MoveToBackground());

        public void Open() => OnMain(() => Activity?.MoveToForeground());

        public void Rotate() => OnMain(() =>
        {
            var configuration = Host.Configuration;
            (configuration.ScreenWidthDp, configuration.ScreenHeightDp) = (configuration.ScreenHeightDp, configuration.ScreenWidthDp);
            Activity?.ChangeConfiguration(configuration);
        });

        // What is on the screen.

        /// <summary>The visible native views of the shown elements' renderers.</summary>
        public IEnumerable<Android.Views.View> NativeViews()
        {
            var page = Page;
            if (page == null) return Enumerable.Empty<Android.Views.View>();
            Page top = page;
            while (top.Parent is Page parent && !(parent is NavigationPage)) top = parent;
            return new[] { top }.Concat(Walk(top)).Distinct().OfType<VisualElement>()
                .Select(Renderers.Of).Where(r => r != null).SelectMany(r => Visible(r.View));
        }

        static IEnumerable<Android.Views.View> Visible(Android.Views.View view)
        {
            if (view.Visibility == Android.Views.ViewStates.Gone) yield break;
            yield return view;
            if (view is Android.Views.ViewGroup group)
                foreach (var child in group.Children.SelectMany(Visible)) yield return child;
        }

        /// <summary>A native view's id name, e.g. "button_next".</summary>
        public static string IdName(Android.Views.View view)
        {
            if (view.Id == -1) return null;
            var id = typeof(Mobile3.Droid.Resource.Id).GetFields().FirstOrDefault(f => f.IsLiteral && (int)f.GetValue(null) == view.Id);
            return id?.Name;
        }

        /// <summary>The visible element with that field name or that text (buttons first, then rows).</summary>
        public Element Find(string nameOrText)
        {
            var shown = Shown().ToList();
            if (nameOrText.StartsWith("#") && int.TryParse(nameOrText.Substring(1), out var number))
                return shown.Select(s => s.element).Where(Touchable).ElementAtOrDefault(number - 1) ?? throw new InvalidOperationException("No control " + nameOrText);
            return shown.FirstOrDefault(s => string.Equals(s.name, nameOrText, StringComparison.OrdinalIgnoreCase)).element
                ?? shown.Select(s => s.element).FirstOrDefault(e => e is Button b && Matches(b.Text, nameOrText))
                ?? shown.Select(s => s.element).FirstOrDefault(e => e is Label l && Matches(l.Text, nameOrText) && RowOf(l) != null) switch
                {
                    null => shown.Select(s => s.element).FirstOrDefault(e => Matches(TextOf(e), nameOrText)),
                    Label label => RowOf(label)
                }
                ?? throw new InvalidOperationException("Not on the screen: " + nameOrText);
        }

        /// <summary>A control of a list row (button or check box), the row found by one of its texts, the control by its place in the row.</summary>
        public Element FindInRow(string rowText, int controlIndex)
        {
            var label = Shown().Select(s => s.element).OfType<Label>().First(l => Matches(l.Text, rowText) && RowOf(l) != null);
            return Walk(RowOf(label)).Where(e => e is Button || e is CheckBox).ElementAt(controlIndex);
        }

        public void TapInRow(string rowText, int controlIndex) => OnMain(() =>
        {
            switch (FindInRow(rowText, controlIndex))
            {
                case Button button: ((IButtonController)button).SendClicked(); break;
                case CheckBox box: box.IsChecked = !box.IsChecked; break;
            }
        });

        static bool Touchable(Element e) => e is Button || e is Cell || e is Switch || e is CheckBox;

        static bool Matches(string text, string wanted) => text != null && string.Equals(text.Trim(), wanted.Trim(), StringComparison.OrdinalIgnoreCase);

        static Cell RowOf(Element element)
        {
            while (element != null && !(element is Cell)) element = element.Parent;
            return element as Cell;
        }

        /// <summary>The visible elements of the page, each with its field name where it has one.</summary>
        public IEnumerable<(Element element, string name)> Shown()
        {
            var page = Page;
            if (page == null) yield break;
            var names = new Dictionary<Element, string>();
            foreach (var field in page.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (typeof(Element).IsAssignableFrom(field.FieldType) && field.GetValue(page) is Element e && !names.ContainsKey(e)) names[e] = field.Name;
            }
            foreach (var element in Walk(page)) yield return (element, names.TryGetValue(element, out var name) ? name : null);
        }

        static IEnumerable<Element> Walk(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible) yield break;
            yield return element;
            IEnumerable<Element> children = element is ListView list
                ? ((ITemplatedItemsView<Cell>)list).TemplatedItems.Cast<Element>()
                : element is ViewCell cell ? new[] { cell.View } : ((IElementController)element).LogicalChildren;
            foreach (var child in children.Where(c => c != null).ToList())
                foreach (var shown in Walk(child)) yield return shown;
        }

        static string TextOf(Element element)
        {
            switch (element)
            {
                case Label label: return label.Text ?? label.FormattedText?.ToString();
                case Button button: return button.Text;
                case InputView input: return (input as Entry)?.Text ?? (input as Editor)?.Text;
                default: return null;
            }
        }

        /// <summary>The page as text: its title, then a line for each visible control.</summary>
        public string Show() => OnMain(() =>
        {
            var text = new StringBuilder();
            var page = Page;
            if (page == null) return IsClosed ? "(the app is closed)" : "(no page)";
            var title = NavigationPage.GetTitleView(page) is Label titleLabel ? titleLabel.Text : page.Title;
            text.AppendLine("== " + (title ?? page.GetType().Name) + " ==");
            var number = 0;
            foreach (var (element, name) in Shown())
            {
                var line = Describe(element, name);
                if (Touchable(element)) line = $"#{++number} {line}";
                if (line != null) text.AppendLine("  " + line);
            }
            foreach (var view in NativeViews())
            {
                var line = DescribeNative(view);
                if (line != null) text.AppendLine("  " + line);
            }
            foreach (var dialog in Host.OpenDialogs) text.AppendLine($"  [dialog] {dialog.Message} [{string.Join("/", dialog.Buttons)}]");
            return text.ToString();
        });

        static string Describe(Element element, string name)
        {
            string Named(string kind, string value) => $"{kind}{(name == null ? "" : " " + name)}: {value}";
            switch (element)
            {
                case Label label: return string.IsNullOrWhiteSpace(TextOf(label)) ? null : (name == null ? TextOf(label) : Named("label", TextOf(label)));
                case Button button: return Named("button", (button.Text ?? (button.ImageSource as FontImageSource)?.Glyph ?? "") + (button.IsEnabled ? "" : " (disabled)"));
                case Entry entry: return Named("entry", (entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text) + (string.IsNullOrEmpty(entry.Placeholder) ? "" : $" ({entry.Placeholder})"));
                case Editor editor: return Named("editor", editor.Text);
                case Switch toggle: return Named("switch", toggle.IsToggled ? "on" : "off");
                case CheckBox box: return Named("checkbox", box.IsChecked ? "on" : "off");
                case Slider slider: return Named("slider", $"{slider.Value:0.##} ({slider.Minimum:0.##}..{slider.Maximum:0.##})");
                case Picker picker:
                    var items = picker.ItemsSource == null ? picker.Items.ToList() : picker.ItemsSource.Cast<object>().Select(i => picker.ItemDisplayBinding == null ? i.ToString() : DisplayOf(picker, i)).ToList();
                    return Named("picker", $"{(picker.SelectedIndex >= 0 && picker.SelectedIndex < items.Count ? items[picker.SelectedIndex] : "-")} [{string.Join(" | ", items)}]");
                case ProgressBar bar: return Named("progress", bar.Progress.ToString("0.00"));
                case ActivityIndicator busy: return busy.IsRunning ? "(busy)" : null;
                case WebView web: return Named("web", web.Source is HtmlWebViewSource html ? html.Html : (web.Source as UrlWebViewSource)?.Url);
                case Cell _: return "-- row --";
                case Page _: return null;
                default: return null;
            }
        }

        static string DescribeNative(Android.Views.View view)
        {
            switch (view)
            {
                case Android.Widget.ImageButton button: return $"native button {IdName(button)}: {button.ImageName}{(button.Enabled ? "" : " (disabled)")}";
                case Mobile3.Droid.Views.PageImageView image: return image.Bitmap == null ? "native page (placeholder)" : $"native page {image.Bitmap.Width}x{image.Bitmap.Height}";
                case Android.Widget.Switch toggle: return null;
                case Android.Widget.TextView label: return string.IsNullOrEmpty(label.Text) ? null : "native text: " + label.Text;
                case Android.Widget.ProgressBar _: return "native (loading)";
                default: return null;
            }
        }

        static string DisplayOf(Picker picker, object item)
        {
            var probe = new Label { BindingContext = item };
            probe.SetBinding(Label.TextProperty, ((Binding)picker.ItemDisplayBinding).Path);
            return probe.Text;
        }

        /// <summary>The phone is switched off: the app's activities close and what the app subscribed to is gone.</summary>
        public void Dispose()
        {
            Host.MainThread.Invoke(() => { foreach (var activity in Host.Activities.AsEnumerable().Reverse().ToList()) activity.Finish(); });
            Settle();
            var clear = typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            clear.Invoke(clear.IsStatic ? null : MessagingCenter.Instance, null);
        }
    }
}
