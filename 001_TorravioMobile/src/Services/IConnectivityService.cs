using System;

namespace Torravio.Mobile.Services
{
    /// <summary>
    /// Whether the device reaches the internet, and when that changes. Xamarin.Essentials' Connectivity
    /// tells it on the device; where Essentials' platform part is missing, the host registers another.
    /// </summary>
    public interface IConnectivityService
    {
        bool HasInternet { get; }
        event EventHandler ConnectivityChanged;
    }
}
