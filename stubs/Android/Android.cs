// Stand-in for Mono.Android (Android.App, Android.Content, Android.OS, Android.Net, Android.Provider,
// Android.Database, Android.Views, Android.Widget, Android.Preferences, Android.Runtime, Java.Lang):
// only the members the app calls, working on the device of AndroidHost.Device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using AndroidHost;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public void Dispose() => Dispose(true);

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public interface IRunnable
    {
        void Run();
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public static class ResourceIdManager
    {
        static bool _updated;

        /// <summary>Has the app's generated Resource class hand its ids to the libraries' Resource classes, once.</summary>
        public static void UpdateIdValues()
        {
            if (_updated) return;
            _updated = true;
            var resource = AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetType(a.GetName().Name + ".Resource"))
                .FirstOrDefault(t => t?.GetMethod("UpdateIdValues", BindingFlags.Public | BindingFlags.Static) != null);
            resource?.GetMethod("UpdateIdValues").Invoke(null, null);
        }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Theme { get; set; }
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) => Actions = actions;
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataMimeType { get; set; }
        public string DataScheme { get; set; }
        public string[] DataSchemes { get; set; }
        public string[] DataHosts { get; set; }
    }

    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1
    }

    /// <summary>The application context.</summary>
    public class Application : Context
    {
        static Application _context;
        public static Context Context => _context ?? (_context = new Application());
    }

    public class ActionBar
    {
        /// <summary>
        /// The icon is ignored in this stub, unlike Android, where the action bar shows it.
        /// </summary>
        public void SetIcon(Android.Graphics.Drawables.Drawable icon)
        {
        }

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => DisplayHomeAsUp = showHomeAsUp;

        public bool DisplayHomeAsUp { get; private set; }
    }

    public partial class Activity : Context
    {
        enum State { New, Created, Started, Resumed, Paused, Stopped, Destroyed }

        State _state;
        Result _resultCode = Result.Canceled;
        Intent _resultData;

        public Intent Intent { get; set; }
        internal Activity Caller { get; set; }
        internal int RequestCode { get; set; }
        /// <summary>
        /// Always null in this stub, unlike Android, which gives the component of the activity that
        /// started this one for a result.
        /// </summary>
        public ComponentName CallingActivity => null;
        public ActionBar ActionBar { get; } = new ActionBar();
        public Android.Views.Window Window { get; } = new Android.Views.Window();
        public Android.Views.View CurrentFocus => Window.CurrentFocus;
        public bool IsFinishing { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Result resultCode, Intent data) { }
        public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }
        public virtual bool OnMenuItemSelected(int featureId, Android.Views.IMenuItem item) => false;
        public virtual void OnBackPressed() => Finish();
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Permission[] grantResults) { }

        internal void Create()
        {
            _state = State.Created;
            OnCreate(null);
        }

        internal void StartAndResume()
        {
            if (_state == State.Stopped) OnRestart();
            if (_state == State.Created || _state == State.Stopped) { OnStart(); _state = State.Started; }
            OnResume();
            _state = State.Resumed;
        }

        internal void Pause()
        {
            if (_state != State.Resumed) return;
            OnPause();
            _state = State.Paused;
        }

        internal void Stop()
        {
            Pause();
            if (_state != State.Paused && _state != State.Started) return;
            OnStop();
            _state = State.Stopped;
        }

        /// <summary>Once covered by another activity: stopped, or destroyed when it keeps no history.</summary>
        internal void StopIfCovered()
        {
            if (GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true) Finish();
            else Stop();
        }

        public void SetResult(Result resultCode, Intent data = null)
        {
            _resultCode = resultCode;
            _resultData = data;
        }

        public virtual void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            var wasTop = Device.Top == this;
            Stop();
            OnDestroy();
            _state = State.Destroyed;
            Device.Activities.Remove(this);
            if (!wasTop) return;
            var below = Device.Top;
            if (below == null) return;
            if (Caller == below && RequestCode >= 0) below.OnActivityResult(RequestCode, _resultCode, _resultData);
            below.StartAndResume();
        }

        /// <summary>An activity of the app, or the device's document picker for a picked file's intent.</summary>
        public void StartActivityForResult(Intent intent, int requestCode)
        {
            if (intent.Component != null)
            {
                Device.MainThread.Enqueue(() => Device.Start(intent.Component, intent, this, requestCode));
                return;
            }
            // In this stub, an intent with no component is answered by a document pick whatever
            // its action, and a blank answer comes back as Canceled. Android instead resolves the
            // intent to a matching activity and throws ActivityNotFoundException when none
            // matches.
            var picked = Device.Ask("pick-document", intent.Type);
            var data = string.IsNullOrWhiteSpace(picked) ? null : new Intent { Data = Android.Net.Uri.Parse(picked.Trim()) };
            Device.MainThread.Enqueue(() => OnActivityResult(requestCode, data == null ? Result.Canceled : Result.Ok, data));
        }

        public Android.Views.LayoutInflater LayoutInflater => Android.Views.LayoutInflater.From(this);
        public FragmentManager FragmentManager { get; } = new FragmentManager();

        /// <summary>Home on the phone: the activity goes to the background.</summary>
        public void MoveToBackground() => Stop();

        /// <summary>The phone brings the activity back to the front.</summary>
        public void MoveToForeground() => StartAndResume();

        /// <summary>A configuration change the activity handles itself (rotation).</summary>
        public void ChangeConfiguration(Android.Content.Res.Configuration configuration) => OnConfigurationChanged(configuration);

        /// <summary>The answer to a permission request.</summary>
        public void DeliverPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) =>
            OnRequestPermissionsResult(requestCode, permissions, grantResults);
    }

    public class ActivityNotFoundException : Exception
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    public class PackageInfo
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
    }

    public class PackageManager
    {
        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }

        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            // Only the app's own package is known in this stub, while Android answers for any
            // installed package.
            if (packageName != Device.PackageName) throw new NameNotFoundException(packageName);
            return new PackageInfo { PackageName = packageName, VersionName = Device.VersionName };
        }
    }
}

namespace Android.Content.Res
{
    public class Configuration
    {
        public int ScreenWidthDp { get; set; }
        public int ScreenHeightDp { get; set; }
    }
}

namespace Android.Content
{
    public partial class Context
    {
        public string GetString(int resId) => AppResources.GetString(resId);

        public Android.Content.Res.Resources Resources { get; } = new Android.Content.Res.Resources();

        public const string InputMethodService = "input_method";

        public PackageManager PackageManager { get; } = new PackageManager();
        public string PackageName => Device.PackageName;
        public ContentResolver ContentResolver { get; } = new ContentResolver();
        public Android.Content.Res.AssetManager Assets { get; } = new Android.Content.Res.AssetManager();

        /// <summary>
        /// Only the input method service exists in this stub, and any other name gives null, unlike
        /// Android, which returns its system services.
        /// </summary>
        public object GetSystemService(string name) =>
            name == InputMethodService ? new Android.Views.InputMethods.InputMethodManager() : null;

        public void StartActivity(Type type) => StartActivity(new Intent(this, type));

        /// <summary>Activities start after the current work, as Android posts them.</summary>
        public void StartActivity(Intent intent)
        {
            // An intent with no component only reports what it carries and returns in this stub.
            // Android starts a matching app or throws ActivityNotFoundException when none matches.
            if (intent.Component == null)
            {
                // Another app takes the intent: the user sees what is handed over.
                Device.Ask(intent.Action == Intent.ActionSend ? "share" : "activity", $"{intent.Type} {intent.Extras?.GetParcelable(Intent.ExtraStream) ?? intent.DataString}");
                return;
            }
            Device.MainThread.Enqueue(() => Device.Start(intent.Component, intent, this as Android.App.Activity));
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000,
        LaunchedFromHistory = 0x100000,
        GrantReadUriPermission = 1
    }

    public class ComponentName
    {
        public string PackageName { get; set; }
    }

    public class Intent
    {
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string ExtraStream = "android.intent.extra.STREAM";

        public Intent() { }
        public Intent(string action) => Action = action;
        /// <summary>
        /// The activity's Type is held as Component in this stub, where Android keeps a
        /// ComponentName built from the context's package.
        /// </summary>
        public Intent(Context context, Type type) => Component = type;

        public Type Component { get; set; }
        public string Action { get; set; }
        public ActivityFlags Flags { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string DataString => Data?.ToString();
        public string Scheme => Data?.Scheme;
        public string Type { get; set; }
        public Bundle Extras { get; private set; }

        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        /// <summary>
        /// The category is dropped in this stub, unlike Android, which adds it to the intent.
        /// </summary>
        public Intent AddCategory(string category) => this;

        public Intent PutExtra(string name, Android.Net.Uri value)
        {
            (Extras ?? (Extras = new Bundle())).PutParcelable(name, value);
            return this;
        }
    }

    public interface ISharedPreferences
    {
        bool GetBoolean(string key, bool defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        void Apply();
    }

    /// <summary>Preferences kept as an XML file in the device's data folder.</summary>
    internal class SharedPreferences : ISharedPreferences, ISharedPreferencesEditor
    {
        readonly string _path;
        readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public SharedPreferences(string name)
        {
            _path = Path.Combine(Device.UserData, Device.PackageName, "shared_prefs", name + ".xml");
            if (File.Exists(_path))
            {
                foreach (var e in XDocument.Load(_path).Root.Elements()) _values[(string)e.Attribute("name")] = (string)e.Attribute("value");
            }
        }

        public bool GetBoolean(string key, bool defValue) => _values.TryGetValue(key, out var v) ? bool.Parse(v) : defValue;
        /// <summary>
        /// Edit returns the preferences themselves, so in this stub a Put shows in GetBoolean
        /// before Apply, and Apply writes the file before it returns. On Android, edits show only
        /// after Apply or Commit, and Apply writes to disk in the background.
        /// </summary>
        public ISharedPreferencesEditor Edit() => this;

        public ISharedPreferencesEditor PutBoolean(string key, bool value)
        {
            _values[key] = value ? "true" : "false";
            return this;
        }

        public void Apply()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            new XDocument(new XElement("map", _values.Select(p => new XElement("boolean", new XAttribute("name", p.Key), new XAttribute("value", p.Value))))).Save(_path);
        }
    }

    /// <summary>Content URIs name files in the device's data folder: content://AUTHORITY/PATH is DATA/PATH.</summary>
    public class ContentResolver
    {
        internal static string FilePath(Android.Net.Uri uri) =>
            Path.Combine(Device.DataFolder, uri.Path.TrimStart('/'));

        public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            var file = new FileInfo(FilePath(uri));
            if (!file.Exists) return null;
            var row = new Dictionary<string, object>
            {
                [Android.Provider.MediaStore.MediaColumns.DisplayName] = file.Name,
                [Android.Provider.MediaStore.MediaColumns.Size] = file.Length,
                [Android.Provider.MediaStore.MediaColumns.MimeType] = Android.Webkit.MimeTypeMap.TypeOf(file.Name),
                [Android.Provider.MediaStore.MediaColumns.Data] = file.FullName
            };
            return new Android.Database.Cursor(projection ?? row.Keys.ToArray(), row);
        }

        public Stream OpenInputStream(Android.Net.Uri uri) => File.OpenRead(FilePath(uri));

        public Android.OS.ParcelFileDescriptor OpenFileDescriptor(Android.Net.Uri uri, string mode) =>
            Android.OS.ParcelFileDescriptor.Open(new Java.IO.File(uri.Scheme == "content" ? FilePath(uri) : uri.Path), Android.OS.ParcelFileMode.ReadOnly);

        public string GetType(Android.Net.Uri uri) => File.Exists(FilePath(uri)) ? Android.Webkit.MimeTypeMap.TypeOf(uri.Path) : null;
    }
}

namespace Android.Webkit
{
    public class MimeTypeMap
    {
        static readonly Dictionary<string, string> Types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["pdf"] = "application/pdf", ["png"] = "image/png", ["jpg"] = "image/jpeg", ["jpeg"] = "image/jpeg",
            ["gif"] = "image/gif", ["wav"] = "audio/x-wav", ["mp3"] = "audio/mpeg", ["mp4"] = "video/mp4",
            ["txt"] = "text/plain", ["docx"] = "application/vnd.openxmlformats-officedocument.wordprocessingml.document"
        };

        public static MimeTypeMap Singleton { get; } = new MimeTypeMap();

        public static string GetFileExtensionFromUrl(string url)
        {
            var path = url.Split('?', '#')[0];
            var name = path.Substring(path.LastIndexOf('/') + 1);
            return name.Contains(".") ? name.Substring(name.LastIndexOf('.') + 1) : "";
        }

        public string GetMimeTypeFromExtension(string extension) => Types.TryGetValue(extension ?? "", out var type) ? type : null;

        internal static string TypeOf(string name) => Singleton.GetMimeTypeFromExtension(Path.GetExtension(name).TrimStart('.')) ?? "application/octet-stream";
    }
}

namespace Android.Database
{
    public interface ICursor
    {
        int GetColumnIndex(string columnName);
        bool MoveToFirst();
        string GetString(int columnIndex);
        long GetLong(int columnIndex);
        void Close();
    }

    internal class Cursor : ICursor
    {
        readonly string[] _columns;
        readonly Dictionary<string, object> _row;

        public Cursor(string[] columns, Dictionary<string, object> row)
        {
            _columns = columns;
            _row = row;
        }

        public int GetColumnIndex(string columnName) => Array.IndexOf(_columns, columnName);
        public bool MoveToFirst() => true;
        public string GetString(int columnIndex) => _row[_columns[columnIndex]]?.ToString();
        public long GetLong(int columnIndex) => Convert.ToInt64(_row[_columns[columnIndex]]);
        public void Close() { }
    }
}

namespace Android.Provider
{
    public interface IOpenableColumns
    {
        const string DisplayName = "_display_name";
    }

    public static class OpenableColumns
    {
        public const string DisplayName = "_display_name";
    }

    public static class DocumentsContract
    {
        /// <summary>Content URIs of the device's document providers (their paths name a document).</summary>
        public static bool IsDocumentUri(Android.Content.Context context, Android.Net.Uri uri) =>
            uri.Scheme == "content" && uri.Authority != null && uri.Authority.EndsWith(".documents");
    }

    public static class MediaStore
    {
        public interface IMediaColumns
        {
            const string Data = "_data";
        }

        public static class Images
        {
            public static class Media
            {
                public static Android.Graphics.Bitmap GetBitmap(Android.Content.ContentResolver resolver, Android.Net.Uri uri) =>
                    Android.Graphics.BitmapFactory.DecodeFile(uri.Scheme == "content" ? Android.Content.ContentResolver.FilePath(uri) : uri.Path);
            }
        }

        public static class MediaColumns
        {
            public const string DisplayName = "_display_name";
            public const string Size = "_size";
            public const string MimeType = "mime_type";
            public const string Data = "_data";
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly System.Uri _uri;
        readonly string _text;

        Uri(string text)
        {
            _text = text;
            System.Uri.TryCreate(text, UriKind.Absolute, out _uri);
        }

        public static Uri Parse(string uriString) => new Uri(uriString);
        public static Uri FromFile(Java.IO.File file) => new Uri(new System.Uri(file.AbsolutePath).AbsoluteUri);

        public string Scheme => _uri?.Scheme;
        public string Authority => _uri?.Authority;
        public string Path => _uri == null ? _text : System.Uri.UnescapeDataString(_uri.AbsolutePath);
        public string LastPathSegment => Path.Split('/').LastOrDefault(s => s.Length > 0);
        public override string ToString() => _text;
    }
}

namespace Android.OS
{
    public class Bundle
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public void PutParcelable(string key, object value) => _values[key] = value;
        public object GetParcelable(string key) => _values.TryGetValue(key, out var value) ? value : null;
    }

    public class Handler
    {
        public bool PostDelayed(Java.Lang.IRunnable r, long delayMillis)
        {
            Device.MainThread.PostDelayed(r.Run, TimeSpan.FromMilliseconds(delayMillis));
            return true;
        }
    }

    public interface IBinder
    {
    }

    public static class Environment
    {
        public const string DirectoryDownloads = "Download";

        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(Device.ExternalStorage);

        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new Java.IO.File(Path.Combine(Device.ExternalStorage, type));
    }

    public enum BuildVersionCodes { Kitkat = 19, Lollipop = 21, Q = 29 }

    public static class Build
    {
        /// <summary>
        /// SdkInt is fixed at Q in this stub, unlike Android, where it is the running device's API
        /// level rather than a target SDK.
        /// </summary>
        public static class VERSION
        {
            /// <summary>The manifest's target SDK.</summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
        }
    }

    public enum ParcelFileMode { ReadOnly = 0x10000000 }

    public class ParcelFileDescriptor
    {
        ParcelFileDescriptor(string path) => FilePath = path;

        internal string FilePath { get; }

        public static ParcelFileDescriptor Open(Java.IO.File file, ParcelFileMode mode)
        {
            if (!file.Exists()) throw new Java.IO.FileNotFoundException(file.AbsolutePath);
            return new ParcelFileDescriptor(file.AbsolutePath);
        }

        /// <summary>
        /// Close does nothing in this stub, since it holds only a path and no open descriptor.
        /// </summary>
        public void Close() { }
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) =>
            new SharedPreferences(Device.PackageName + "_preferences");
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags
    {
        None = 0
    }

    public class InputMethodManager
    {
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) => true;
    }
}

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public class Toast
    {
        readonly string _text;

        Toast(string text) => _text = text;

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public void Show() => Device.Ask("toast", _text);
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable
    {
    }
}

namespace ZXing.Net.Mobile.Android
{
    /// <summary>The scanner library's permission handler: it only answers the scanner's own requests, and this app makes none.</summary>
    public static class PermissionsHandler
    {
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults)
        {
        }
    }
}
