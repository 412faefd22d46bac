using System;
using System.ServiceProcess;

namespace RalmeRio
{
    /// <summary>
    /// ISystemServices declares how system services are started, queried and awaited in a status.
    /// </summary>
    public interface ISystemServices
    {
        /// <summary>
        /// Starts the Windows service that the given enum value selects.
        /// </summary>
        void Start(ServiceType serviceType);

        bool IsStopped(ServiceType serviceType);

        /// <summary>
        /// Waits until the service reaches status, within the timeOut limit.
        /// </summary>
        void WaitForStatus(ServiceType type, ServiceControllerStatus status, TimeSpan timeOut);
    }
}
