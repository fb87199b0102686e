// Stand-in for Xamarin.Forms.Platform.Android: Forms.Init puts a platform-services stand-in into
// Device.PlatformServices (RuntimePlatform "Android", the app's assemblies, the main thread's dispatcher
// and timers), answers alerts, prompts and action sheets through the device UI, and follows the shown page
// (platform-enabled, appearing and disappearing) as the real platform does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using XDevice = Xamarin.Forms.Device;
using Host = AndroidHost.Device;

namespace Xamarin.Forms.Platform.Android
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        static AndroidHost.MainThread _followedThread;

        public static void Init(Context activity, Bundle bundle)
        {
            XDevice.PlatformServices = new AndroidPlatformServices();
            // The idiom is always Phone here, while Android's Forms.Init chooses Tablet on wide
            // screens.
            XDevice.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            if (!IsInitialized) Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            IsInitialized = true;
            if (_followedThread != Host.MainThread)
            {
                _followedThread = Host.MainThread;
                _followedThread.AfterWork += ShownPages.Follow;
                ShownPages.Hide();
            }
            MessagingCenter.Unsubscribe<Page, AlertArguments>(typeof(Forms), "Xamarin.SendAlert");
            MessagingCenter.Unsubscribe<Page, PromptArguments>(typeof(Forms), "Xamarin.SendPrompt");
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(typeof(Forms), "Xamarin.ShowActionSheet");
            MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Forms), "Xamarin.SendAlert", (page, args) =>
            {
                if (args.Accept == null)
                {
                    Host.Ask("alert", $"{args.Title}: {args.Message} [{args.Cancel}]");
                    args.SetResult(false);
                    return;
                }
                var answer = Host.Ask("confirm", $"{args.Title}: {args.Message} [{args.Accept}/{args.Cancel}]");
                args.SetResult(answer != null && (answer.Trim().Equals(args.Accept, StringComparison.OrdinalIgnoreCase) || answer.Trim().StartsWith("y", StringComparison.OrdinalIgnoreCase)));
            });
            MessagingCenter.Subscribe<Page, PromptArguments>(typeof(Forms), "Xamarin.SendPrompt", (page, args) =>
            {
                var answer = Host.Ask("prompt", $"{args.Title}: {args.Message} [{args.Accept}/{args.Cancel}]");
                args.SetResult(answer);
            });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(typeof(Forms), "Xamarin.ShowActionSheet", (page, args) =>
            {
                var answer = Host.Ask("action-sheet", $"{args.Title}: {string.Join(" | ", args.Buttons)} [{args.Cancel}]");
                args.SetResult(answer);
            });
        }
    }

    public class FormsApplicationActivity : Activity
    {
        Application _application;
        bool _started;

        protected void LoadApplication(Application application)
        {
            _application = application;
            Application.SetCurrentApplication(application);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (!_started) _application?.SendStart();
            _started = true;
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (_paused) _application?.SendResume();
            _paused = false;
        }

        bool _paused;

        protected override void OnPause()
        {
            base.OnPause();
            _paused = true;
            _application?.SendSleep();
        }

        /// <summary>The action bar's up arrow goes back a page.</summary>
        public override bool OnMenuItemSelected(int featureId, global::Android.Views.IMenuItem item) =>
            item.ItemId == global::Android.Resource.Id.Home && (_application?.MainPage?.SendBackButtonPressed() ?? false);

        /// <summary>The page takes back first (a navigation page pops); otherwise the activity closes.</summary>
        public override void OnBackPressed()
        {
            if (_application?.MainPage?.SendBackButtonPressed() ?? false) return;
            base.OnBackPressed();
        }
    }

    /// <summary>Follows the page on the screen after each piece of main-thread work.</summary>
    public static class ShownPages
    {
        static readonly PropertyInfo IsPlatformEnabled = typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);

        public static Page Current { get; private set; }

        public static Page Leaf(Page page)
        {
            while (page is IPageContainer<Page> container && container.CurrentPage != null) page = container.CurrentPage;
            return page;
        }

        internal static void Follow()
        {
            var main = Application.Current?.MainPage;
            if (main == null || Host.Top?.IsFinishing != false) return;
            var top = main.Navigation.ModalStack.LastOrDefault() ?? main;
            for (Page p = top; p != null; p = (p as IPageContainer<Page>)?.CurrentPage)
            {
                EnablePlatform(p);
                if (!(p is IPageContainer<Page>)) break;
            }
            Renderers.Follow(top, main.Navigation.NavigationStack.Concat(main.Navigation.ModalStack).Append(main));
            var leaf = Leaf(top);
            if (leaf == Current) return;
            var old = Current;
            Current = leaf;
            old?.SendDisappearing();
            leaf.SendAppearing();
        }

        /// <summary>Leaves the screen (the app went to the background or closed) and comes back.</summary>
        public static void Hide()
        {
            Current?.SendDisappearing();
            Current = null;
        }

        static void EnablePlatform(Element element)
        {
            if (element is VisualElement visual && !(bool)IsPlatformEnabled.GetValue(visual)) IsPlatformEnabled.SetValue(visual, true);
            foreach (var child in ((IElementController)element).LogicalChildren) EnablePlatform(child);
        }
    }

    class SystemResourcesProvider : ISystemResourcesProvider
    {
        /// <summary>
        /// An empty dictionary, unlike Android's provider, which fills in the Device.Styles
        /// entries.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    class AndroidPlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => !Host.MainThread.IsCurrent;

        public string RuntimePlatform => XDevice.Android;

        /// <summary>
        /// Always Light, whereas Android reports Dark when the device is in night mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => Host.MainThread.Enqueue(action);

        public Ticker CreateTicker() => new MainThreadTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }
        }

        /// <summary>
        /// Fixed sizes that ignore the element type and the old-sizes flag, which Android uses to
        /// pick its sizes.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Large: return 22;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Caption: return 12;
                default: return 18;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        /// <summary>
        /// The cancellation token is ignored, so a cancelled request still runs to its end.
        /// </summary>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri);

        /// <summary>
        /// Null here; Android returns an isolated-storage wrapper over the app's files.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => null;

        public void OpenUriAction(Uri uri) => Host.Ask("browser", uri.ToString());

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            void Tick()
            {
                if (callback()) Host.MainThread.PostDelayed(Tick, interval);
            }
            Host.MainThread.PostDelayed(Tick, interval);
        }

        public void QuitApplication() => Host.Top?.Finish();

        /// <summary>
        /// Every view measures 100 by 40 whatever the constraints, where Android measures the
        /// native control.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 40));
    }

    class MainThreadTicker : Ticker
    {
        Timer _timer;

        protected override void EnableTimer() =>
            _timer = new Timer(_ => Host.MainThread.Enqueue(() => SendSignals()), null, 16, 16);

        protected override void DisableTimer() => _timer?.Dispose();
    }
}

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }
}
