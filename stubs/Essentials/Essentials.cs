// Stand-in for Xamarin.Essentials: the served package's netstandard build throws on every device call.
// Each device request is handed to the phone through DeviceRequests.Handler; with no phone attached it is
// printed on the console and the answer read from standard input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>The one hook the phone sets: it takes a request kind and its detail and returns the user's answer.</summary>
    public static class DeviceRequests
    {
        public static Func<string, string, string> Handler = (kind, detail) =>
        {
            Console.WriteLine($"[{kind}] {detail}");
            return kind == "permission" || kind.StartsWith("pick") ? Console.ReadLine() : null;
        };

        /// <summary>The permissions the user has granted on this device.</summary>
        public static readonly HashSet<string> GrantedPermissions = new HashSet<string>();

        internal static string Ask(string kind, string detail) => Handler(kind, detail);

        internal static bool IsYes(string answer) =>
            answer != null && (answer.Trim().StartsWith("y", StringComparison.OrdinalIgnoreCase) || answer.Trim().Equals("allow", StringComparison.OrdinalIgnoreCase));
    }

    public static class DeviceDisplay
    {
        /// <summary>
        /// Only stored; unlike Essentials, no window flag keeps the screen lit.
        /// </summary>
        public static bool KeepScreenOn { get; set; }
    }

    public static class Launcher
    {
        public static Task OpenAsync(string uri)
        {
            DeviceRequests.Ask("browser", uri);
            return Task.CompletedTask;
        }
    }

    public static class PhoneDialer
    {
        public static void Open(string number) => DeviceRequests.Ask("dialer", number);
    }

    public class EmailMessage
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public List<string> To { get; set; } = new List<string>();
    }

    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            DeviceRequests.Ask("email", $"to: {string.Join(", ", message.To)} | subject: {message.Subject} | body: {message.Body}");
            return Task.CompletedTask;
        }
    }

    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Disabled,
        Granted,
        Restricted
    }

    public static class Permissions
    {
        static HashSet<string> Granted => DeviceRequests.GrantedPermissions;

        public abstract class BasePermission
        {
        }

        public class Microphone : BasePermission
        {
        }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
        {
            lock (Granted)
            {
                return Task.FromResult(Granted.Contains(typeof(TPermission).Name) ? PermissionStatus.Granted : PermissionStatus.Denied);
            }
        }

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
        {
            // Asks again even when already granted, where Essentials returns Granted without
            // prompting, and a refusal never removes an earlier grant.
            if (!DeviceRequests.IsYes(DeviceRequests.Ask("permission", typeof(TPermission).Name)))
            {
                return Task.FromResult(PermissionStatus.Denied);
            }

            lock (Granted)
            {
                Granted.Add(typeof(TPermission).Name);
            }
            return Task.FromResult(PermissionStatus.Granted);
        }
    }

    public class FileResult
    {
        public FileResult(string fullPath)
        {
            FullPath = fullPath;
            FileName = Path.GetFileName(fullPath);
        }

        public string FileName { get; }
        public string FullPath { get; }

        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));

        internal static FileResult FromAnswer(string answer) =>
            string.IsNullOrWhiteSpace(answer) ? null : new FileResult(answer.Trim());
    }

    public static class MediaPicker
    {
        public static Task<FileResult> PickPhotoAsync() => Task.FromResult(FileResult.FromAnswer(DeviceRequests.Ask("pick-photo", "")));
    }

    public struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string name;

        DevicePlatform(string name) => this.name = name;

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public bool Equals(DevicePlatform other) => name == other.name;
        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);
        public override int GetHashCode() => name?.GetHashCode() ?? 0;
        public override string ToString() => name;
    }

    public class FilePickerFileType
    {
        readonly IDictionary<DevicePlatform, IEnumerable<string>> fileTypes;

        public FilePickerFileType(IDictionary<DevicePlatform, IEnumerable<string>> fileTypes) => this.fileTypes = fileTypes;

        internal IEnumerable<string> Value =>
            fileTypes.TryGetValue(DevicePlatform.Android, out var types) ? types : new string[0];
    }

    public class PickOptions
    {
        public string PickerTitle { get; set; }
        public FilePickerFileType FileTypes { get; set; }
    }

    public static class FilePicker
    {
        public static Task<FileResult> PickAsync(PickOptions options = null)
        {
            var types = options?.FileTypes == null ? "*/*" : string.Join(" ", options.FileTypes.Value);
            return Task.FromResult(FileResult.FromAnswer(DeviceRequests.Ask("pick-file", $"{options?.PickerTitle} ({types})")));
        }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
    }

    public class PermissionException : UnauthorizedAccessException
    {
    }
}
