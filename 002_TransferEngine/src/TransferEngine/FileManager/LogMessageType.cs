/*
 * Severity of a log message: plain information or an error.
 */
namespace TransferEngine.FileManager
{
    public enum LogMessageType
    {
        Info,
        Error
    }
}
