namespace RalmeRio
{
    /// <summary>
    /// ServiceType names the Windows services to start, query or await, one per value.
    /// </summary>
    public enum ServiceType
    {
        Audio,
        TaskScheduler,
        SSDPDiscovery
    }

}
