using System.Threading.Tasks;

namespace FENNORIX.Interfaces
{
    /// <summary>
    /// Asks the user for permission to track (iOS App Tracking Transparency); implemented by each platform
    /// </summary>
    public interface ITrackingRequest
    {
        Task<bool> RequestTrackingPermissionAsync();
    }
}
