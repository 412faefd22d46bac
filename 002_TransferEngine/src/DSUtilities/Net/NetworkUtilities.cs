using System.Diagnostics;
using System.Net.NetworkInformation;

namespace DSUtilities.Net
{
    public class NetworkUtilities
    {
        public bool IsNetworkAvailable
        {
            get { return NetworkInterface.GetIsNetworkAvailable(); }
        }

        /// <summary>
        /// Opens the Windows Network Connections window, where the user can reconnect.
        /// </summary>
        public void OpenNetworkConnectionsWindow()
        {
            Process.Start("control.exe", "ncpa.cpl");
        }
    }
}
