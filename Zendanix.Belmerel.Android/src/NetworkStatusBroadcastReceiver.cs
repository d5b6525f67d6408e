/*
 * Raises ConnectionStatusChanged whenever Android broadcasts a connectivity change, once Start has
 * registered the receiver with the application context; Stop unregisters it.
 */
using System;
using Android.App;
using Android.Content;

namespace Zendanix.Belmerel.Android
{
    [BroadcastReceiver]
    public class NetworkStatusBroadcastReceiver : BroadcastReceiver
    {
        /// <summary>
        /// Tracks registration so repeated Start or Stop calls do nothing instead of registering
        /// twice or unregistering an unregistered receiver.
        /// </summary>
        bool _active;

        public event EventHandler ConnectionStatusChanged;

        public override void OnReceive(Context context, Intent intent)
        {
            ConnectionStatusChanged?.Invoke(this, EventArgs.Empty);
        }

        public void Start()
        {
            if (_active)
                return;

            Application.Context.RegisterReceiver(this, new IntentFilter("android.net.conn.CONNECTIVITY_CHANGE"));
            _active = true;
        }

        public void Stop()
        {
            if (!_active)
                return;

            Application.Context.UnregisterReceiver(this);
            _active = false;
        }
    }
}
