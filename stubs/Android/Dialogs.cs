// Stand-in for Android's dialogs, runtime permissions and string resources (Android.App.AlertDialog,
// Android.Manifest, Android.Support.V4.Content.ContextCompat, Context.GetString): dialogs and
// permission requests go to the device UI; strings come from the app's Resources/values/strings.xml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using AndroidHost;
using Android.Content;
using Android.Content.PM;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string RecordAudio = "android.permission.RECORD_AUDIO";
        }
    }

    /// <summary>The framework's own resources.</summary>
    public static partial class Resource
    {
        public static class String
        {
            public const int Ok = 0x0104000a;
            public const int Cancel = 0x01040000;
        }
    }
}

namespace Android.Content
{
    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) => Which = which;
        public int Which { get; }
    }

    public partial class Context
    {
    }

    internal static class AppResources
    {
        static Dictionary<string, string> _strings;

        /// <summary>The name of an app resource id, from the app's generated Resource class.</summary>
        internal static string NameOf(int id, string type)
        {
            if (id == Android.Resource.String.Ok) return "ok";
            if (id == Android.Resource.String.Cancel) return "cancel";
            return ResourceClass(type).GetFields(BindingFlags.Public | BindingFlags.Static).First(f => f.IsLiteral && (int)f.GetValue(null) == id).Name;
        }

        /// <summary>The app resource id of that name, from the app's generated Resource class.</summary>
        internal static int IdOf(string name, string type) => (int)ResourceClass(type).GetField(name).GetValue(null);

        static Type ResourceClass(string type) =>
            AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(a.GetName().Name + ".Resource+" + type)).First(t => t != null);

        internal static string GetString(int id)
        {
            if (_strings == null)
            {
                // Only values/strings.xml is read, once, with no locale or other qualifiers, and
                // the framework's OK and Cancel are fixed English here; Android picks values-xx
                // folders by the device's settings.
                var path = Path.Combine(AppContext.BaseDirectory, "Resources", "values", "strings.xml");
                _strings = XDocument.Load(path).Root.Elements("string").ToDictionary(e => (string)e.Attribute("name"), e => e.Value);
                _strings["ok"] = "OK";
                _strings["cancel"] = "Cancel";
            }
            return _strings[NameOf(id, "String")];
        }
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission) =>
            Device.GrantedPermissions.Contains(permission) ? Permission.Granted : Permission.Denied;
    }
}

namespace Android.App
{
    public class AlertDialog : Dialog
    {
        public class Builder
        {
            readonly AlertDialog _dialog = new AlertDialog();

            public Builder(Context context) { }

            public Builder SetTitle(string title) { _dialog.Title = title; return this; }
            public Builder SetMessage(string message) { _dialog.Message = message; return this; }

            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler)
            {
                _dialog.AddButton(AppResources.GetString(textId), -1, which => handler?.Invoke(_dialog, new DialogClickEventArgs(which)));
                return this;
            }

            public Builder SetNegativeButton(int textId, IDialogInterfaceOnClickListener listener)
            {
                _dialog.AddButton(AppResources.GetString(textId), -2, which => listener?.OnClick(_dialog, which));
                return this;
            }

            /// <summary>
            /// Every call returns the one dialog the builder made when it was constructed, whereas
            /// Android's Builder.Create makes a new dialog each time.
            /// </summary>
            public AlertDialog Create() => _dialog;

            public AlertDialog Show()
            {
                _dialog.Show();
                return _dialog;
            }
        }
    }

    public partial class Activity
    {
        /// <summary>Asks the user on the device UI; the answer comes back through OnRequestPermissionsResult.</summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            // Permissions the manifest does not declare are still put to the user here; Android
            // denies those without asking.
            var results = permissions.Select(p =>
            {
                if (Device.GrantedPermissions.Contains(p)) return Permission.Granted;
                var allowed = Xamarin.Essentials.DeviceRequests.Handler("permission", p)?.Trim().StartsWith("y", StringComparison.OrdinalIgnoreCase) == true;
                if (allowed) Device.GrantedPermissions.Add(p);
                return allowed ? Permission.Granted : Permission.Denied;
            }).ToArray();
            Device.MainThread.Enqueue(() => OnRequestPermissionsResult(requestCode, permissions, results));
        }
    }
}
