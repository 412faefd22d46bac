using System.Threading.Tasks;
using System.ServiceProcess;
using Microsoft.Win32;



namespace RalmeRio
{
    /// <summary>
    /// ServiceType 枚举标识需要启动或查询的系统服务。
    /// </summary>
    public enum ServiceType
    {
        /// <summary>
        /// Each value picks one Windows service to start, query or await.
        /// </summary>
        Audio,
        TaskScheduler,
        SSDPDiscovery
    }

}
