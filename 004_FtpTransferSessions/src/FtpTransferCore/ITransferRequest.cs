namespace FtpTransferCore.TransferRequest
{
    /// <summary>
    /// One request that a transfer session measures and queues.
    /// </summary>
    internal interface ITransferRequest
    {
    }
}
