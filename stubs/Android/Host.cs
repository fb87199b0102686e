// Stand-in for the Android device and OS that run the app: the device's data folder, the manifest, the
// main thread with its dispatcher queue, the activity stack, and the device UI (through the one hook that
// the Essentials stand-in declares: Xamarin.Essentials.DeviceRequests.Handler).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Xamarin.Essentials;

namespace AndroidHost
{
    public static class Device
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        /// <summary>The device's data folder: app files, external storage and preferences live under it.</summary>
        public static string DataFolder { get; private set; }

        /// <summary>The WAV file the microphone hears, or null for silence.</summary>
        public static string MicrophoneFile { get; set; }

        public static XDocument Manifest { get; private set; }
        public static string PackageName => Manifest.Root.Attribute("package").Value;
        public static string VersionName => Manifest.Root.Attribute(AndroidNs + "versionName").Value;

        public static MainThread MainThread { get; private set; }
        public static readonly List<Activity> Activities = new List<Activity>();
        public static HashSet<string> GrantedPermissions => DeviceRequests.GrantedPermissions;
        public static readonly List<Android.App.Dialog> OpenDialogs = new List<Android.App.Dialog>();
        public static Android.Content.Res.Configuration Configuration { get; } = new Android.Content.Res.Configuration { ScreenWidthDp = 411, ScreenHeightDp = 731 };

        /// <summary>Starts the device: data folder, manifest and main thread. Called once by the phone.</summary>
        public static void Boot(string dataFolder, string manifestPath)
        {
            DataFolder = Path.GetFullPath(dataFolder);
            Directory.CreateDirectory(DataFolder);
            Manifest = XDocument.Load(manifestPath);
            // Android's own paths (/storage/emulated/0, /data/user/0) lead into the data folder.
            // The shared storage with its public Download folder, as every Android device has it.
            Directory.CreateDirectory(Path.Combine(DataFolder, "storage", "emulated", "0", "Download"));
            Directory.CreateDirectory(Path.Combine(DataFolder, "data", "user", "0"));
            LinkAndroidPath("/storage/emulated/0", Path.Combine(DataFolder, "storage", "emulated", "0"));
            LinkAndroidPath("/data/user/0", Path.Combine(DataFolder, "data", "user", "0"));
            // The app's private files folder, as Android gives it to Environment.SpecialFolder.MyDocuments.
            var files = Path.Combine(UserData, PackageName, "files");
            Directory.CreateDirectory(files);
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", files);
            MainThread?.Dispose();
            MainThread = new MainThread();
            Activities.Clear();
            GrantedPermissions.Clear();
            OpenDialogs.Clear();
        }

        static bool _linked;

        /// <summary>/storage/emulated/0 where the machine lets the device link it, else its folder in the data folder.</summary>
        public static string ExternalStorage => _linked ? "/storage/emulated/0" : Path.Combine(DataFolder, "storage", "emulated", "0");

        /// <summary>/data/user/0, the apps' private folders, likewise.</summary>
        public static string UserData => _linked ? "/data/user/0" : Path.Combine(DataFolder, "data", "user", "0");

        static void LinkAndroidPath(string androidPath, string target)
        {
            try
            {
                var link = new FileInfo(androidPath);
                if (link.LinkTarget != null) link.Delete();
                else if (link.Exists || Directory.Exists(androidPath)) { _linked = false; return; }
                Directory.CreateDirectory(Path.GetDirectoryName(androidPath));
                File.CreateSymbolicLink(androidPath, target);
                _linked = true;
            }
            catch (Exception e) when (e is UnauthorizedAccessException || e is IOException)
            {
                _linked = false;
            }
        }

        /// <summary>Device UI: asks the user (or shows them something) and returns the answer.</summary>
        public static string Ask(string kind, string detail) => DeviceRequests.Handler(kind, detail);

        /// <summary>The activity declared with the MAIN action and LAUNCHER category.</summary>
        public static Type LauncherActivity()
        {
            var launcher = Manifest.Descendants("activity").First(a => a.Descendants("category")
                .Any(c => (string)c.Attribute(AndroidNs + "name") == "android.intent.category.LAUNCHER"));
            return FindType((string)launcher.Attribute(AndroidNs + "name"));
        }

        public static Type FindType(string javaName)
        {
            var name = javaName.StartsWith(".") ? PackageName + javaName : javaName;
            return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                .First(t => string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Creates the activity and runs OnCreate, OnStart and OnResume, pausing and stopping the one it covers.</summary>
        public static Activity Start(Type activityType, Intent intent, Activity caller = null, int requestCode = -1)
        {
            var activity = (Activity)System.Activator.CreateInstance(activityType);
            activity.Intent = intent ?? new Intent();
            activity.Caller = caller;
            activity.RequestCode = requestCode;
            var covered = Activities.LastOrDefault();
            Activities.Add(activity);
            covered?.Pause();
            activity.Create();
            if (Activities.LastOrDefault() == activity)
            {
                activity.StartAndResume();
                covered?.StopIfCovered();
            }
            return activity;
        }

        public static Activity Top => Activities.LastOrDefault();
    }

    /// <summary>The one main thread: a dispatcher queue with a SynchronizationContext, so awaits resume on it.</summary>
    public sealed class MainThread : SynchronizationContext, IDisposable
    {
        readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        readonly Thread _thread;
        int _busy;

        public MainThread()
        {
            _thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == _thread;

        /// <summary>Raised on the main thread after each work item, so the platform can follow what is shown.</summary>
        public event Action AfterWork;

        /// <summary>The last exception a work item threw that nothing caught (the app would crash).</summary>
        public Exception Crash { get; private set; }

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var work in _queue.GetConsumingEnumerable())
            {
                try
                {
                    work();
                    AfterWork?.Invoke();
                }
                catch (Exception e)
                {
                    Crash = e;
                    Console.Error.WriteLine("Uncaught on the main thread: " + e);
                }
                finally
                {
                    Interlocked.Decrement(ref _busy);
                }
            }
        }

        public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrent) d(state);
            else Invoke(() => d(state));
        }

        /// <summary>Work posted once the device is switched off is dropped.</summary>
        public void Enqueue(Action work)
        {
            Interlocked.Increment(ref _busy);
            try
            {
                _queue.Add(work);
            }
            catch (InvalidOperationException)
            {
                Interlocked.Decrement(ref _busy);
            }
        }

        public void PostDelayed(Action work, TimeSpan delay)
        {
            Timer timer = null;
            timer = new Timer(_ =>
            {
                timer.Dispose();
                Enqueue(work);
            });
            timer.Change(delay, Timeout.InfiniteTimeSpan);
        }

        /// <summary>Runs the function on the main thread and waits for it.</summary>
        public T Invoke<T>(Func<T> function)
        {
            if (IsCurrent) return function();
            T result = default;
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Enqueue(() =>
                {
                    try { result = function(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null) throw new AggregateException(error);
            return result;
        }

        public void Invoke(Action action) => Invoke<object>(() => { action(); return null; });

        public bool IsIdle => Volatile.Read(ref _busy) == 0;

        public void Dispose() => _queue.CompleteAdding();
    }
}
