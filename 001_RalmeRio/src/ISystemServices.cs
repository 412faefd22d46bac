using System;
using System.ServiceProcess;

namespace RalmeRio
{
    /// <summary>
    /// ISystemServices 定义了系统服务的启动、查询和状态等待操作。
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
