using System;
using Torravio.Mobile.Services;
using Xamarin.Essentials;

namespace Torravio.Mobile.Droid
{
    /// <summary>
    /// The device's internet access as Xamarin.Essentials' Connectivity reports it.
    /// </summary>
    public class ConnectivityService : IConnectivityService
    {
        public ConnectivityService()
        {
            Connectivity.ConnectivityChanged += (s, e) => ConnectivityChanged?.Invoke(this, e);
        }

        public bool HasInternet => Connectivity.NetworkAccess == NetworkAccess.Internet;

        public event EventHandler ConnectivityChanged;
    }
}
