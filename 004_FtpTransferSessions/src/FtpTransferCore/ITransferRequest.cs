/*
 * One request that a transfer session measures and queues.
 */
namespace FtpTransferCore.TransferRequest
{
    internal interface ITransferRequest
    {
    }
}
