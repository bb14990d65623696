// Stand-in for Plugin.Permissions (CrossPermissions.Current and its enums). Written from the app's callers
// (ViewModelBase.CheckMapsPermissionsAsync and the camera/storage/media check), not from the library's
// source. A permission is Unknown until asked; when asked, the user answers CrossPermissions.Answer
// (FENNORIX_PERMISSION=denied gives Denied, else Granted), and the answer is kept.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        /// <summary>What the user answers when the app asks for a permission.</summary>
        public static PermissionStatus Answer =
            string.Equals(Environment.GetEnvironmentVariable("FENNORIX_PERMISSION"), "denied", StringComparison.OrdinalIgnoreCase)
                ? PermissionStatus.Denied : PermissionStatus.Granted;

        public static PermissionsImplementation Current { get; set; } = new PermissionsImplementation();
    }

    public class PermissionsImplementation
    {
        readonly Dictionary<Permission, PermissionStatus> statuses = new Dictionary<Permission, PermissionStatus>();

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            lock (statuses)
                return Task.FromResult(statuses.TryGetValue(permission, out var s) ? s : PermissionStatus.Unknown);
        }

        /// <summary>True once the user has refused the permission, as the platform asks for a rationale then.</summary>
        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission)
        {
            lock (statuses)
                return Task.FromResult(statuses.TryGetValue(permission, out var s) && s == PermissionStatus.Denied);
        }

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var result = new Dictionary<Permission, PermissionStatus>();
            lock (statuses)
                foreach (var p in permissions)
                {
                    if (!statuses.TryGetValue(p, out var s) || s != PermissionStatus.Granted)
                        statuses[p] = CrossPermissions.Answer;
                    result[p] = statuses[p];
                }
            return Task.FromResult(result);
        }
    }
}

namespace Plugin.Permissions.Abstractions
{
    public enum Permission { Camera, LocationWhenInUse, MediaLibrary, Photos, Storage }

    public enum PermissionStatus { Denied, Granted, Unknown }
}
