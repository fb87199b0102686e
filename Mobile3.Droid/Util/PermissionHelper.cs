/*
 * Turns Android's callback-based runtime permission requests into awaitable tasks. Each request
 * gets its own request code and pending task. The activity's permission result must be passed to
 * OnPermissionResult to complete that task.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.Support.V4.Content;

namespace Mobile3.Droid.Util
{
    public static class PermissionHelper
    {
        /// <summary>
        /// Starts at 100 and grows by one per request, so requests that are pending at the same
        /// time never share a code.
        /// </summary>
        static int nextRequestCode = 100;
        static readonly Dictionary<int, TaskCompletionSource<bool>> pendingRequests = new Dictionary<int, TaskCompletionSource<bool>>();

        /// <summary>
        /// True when the permission is granted, asking the user first if it is not.
        /// </summary>
        public static Task<bool> RequestPermissionAsync(Activity activity, string permission)
        {
            if (ContextCompat.CheckSelfPermission(activity, permission) == Permission.Granted)
            {
                return Task.FromResult(true);
            }

            var requestCode = nextRequestCode++;
            var request = new TaskCompletionSource<bool>();
            pendingRequests[requestCode] = request;
            activity.RequestPermissions(new[] { permission }, requestCode);
            return request.Task;
        }

        public static void OnPermissionResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            // Codes not issued here, or already answered, are ignored.
            if (pendingRequests.TryGetValue(requestCode, out var request))
            {
                pendingRequests.Remove(requestCode);
                // Counts as granted only when Android returned at least one result and every
                // result is granted, so an empty result array gives false.
                request.SetResult(grantResults.Length > 0 && grantResults.All(result => result == Permission.Granted));
            }
        }
    }
}
