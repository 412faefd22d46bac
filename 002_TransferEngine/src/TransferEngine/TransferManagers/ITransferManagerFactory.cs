/*
 * Creates transfer managers for one transfer profile, either a single manager or a parallel one.
 */
using TransferEngine.TransferManagers.TransferProfiles;

namespace TransferEngine.TransferManagers
{
    public interface ITransferManagerFactory
    {
        ITransferManager CreateTransferManager(ITransferProfile transferProfile);
        /// <summary>
        /// The capacity is 5 when the caller leaves it out.
        /// </summary>
        IParallelTransferManager CreateParallelTransferManager(ITransferProfile transferProfile, int parallelTransferCapacity = 5);
    }
}
