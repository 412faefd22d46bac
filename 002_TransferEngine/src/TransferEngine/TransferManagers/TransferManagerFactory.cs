/*
 * Builds transfer managers, parallel transfer managers, request validators and request processors
 * from a transfer profile, so the wiring of their constructors sits in one place. A single lazily
 * created instance, reached through Instance, provides the two instance methods. The remaining
 * overloads are static and are called on the type itself; they let callers pass their own file
 * managers, validator, processor and connection validator. Nothing is cached between calls, so
 * each method returns a new object.
 */
using System;
using FileTransferManagement;
using TransferEngine.FileManager;
using TransferEngine.Processors;
using TransferEngine.TransferManagers;
using TransferEngine.TransferManagers.TransferProfiles;
using TransferEngine.Validation;
using TransferRequestValidation;

namespace TransferEngine.TransferManagers
{
    public sealed class TransferManagerFactory : ITransferManagerFactory
    {
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode runs the factory delegate at most once, even when
        /// several threads read Instance for the first time together, and only when Instance is
        /// first read.
        /// </summary>
        static readonly Lazy<TransferManagerFactory> _lazyInstance = new Lazy<TransferManagerFactory>(()=> new TransferManagerFactory());

        public static ITransferManagerFactory Instance
        {
            get
            {
                return _lazyInstance.Value;
            }
        }

        /// <summary>
        /// Private, so Instance is the only way to obtain an object of this type.
        /// </summary>
        private TransferManagerFactory()
        {

        }

        /// <summary>
        /// The capacity defaults to 5 when omitted and is passed to ParallelTransferManager without
        /// any check here.
        /// </summary>
        public IParallelTransferManager CreateParallelTransferManager(ITransferProfile transferProfile, Int32 parallelTransferCapacity = 5)
        {
            return new ParallelTransferManager(transferProfile, parallelTransferCapacity);
        }

        public ITransferManager CreateTransferManager(ITransferProfile transferProfile)
        {
            return new TransferManager(transferProfile);
        }

        public static ITransferManager CreateTransferManager(ITransferProfile transferProfile, IFileManager fileManager)
        {
            return new TransferManager(transferProfile, fileManager);
        }

        public static ITransferManager CreateTransferManager(ITransferProfile transferProfile, IFileManager sourceFileManager, IFileManager destinationFileManager)
        {
            return new TransferManager(transferProfile, sourceFileManager, destinationFileManager);
        }

        public static ITransferRequestValidator CreateTransferRequestValidator(ITransferProfile transferProfile, ITransferManagerHelper transferManagerHelper)
        {
            return new TransferRequestValidator(transferProfile, transferManagerHelper);
        }

        /// <summary>
        /// Supplies a new DefaultTransferManagerHelper on each call, so no two validators built
        /// here share a helper.
        /// </summary>
        public static ITransferRequestValidator CreateTransferRequestValidator(ITransferProfile transferProfile)
        {
            return new TransferRequestValidator(transferProfile, new DefaultTransferManagerHelper());
        }

        public static ITransferRequestProcessor CreateTransferRequestProcessor()
        {
            return new TransferRequestProcessor();
        }

        /// <summary>
        /// Fullest overload: every collaborator comes from the caller and is handed unchanged to
        /// the TransferManager constructor.
        /// </summary>
        public static ITransferManager CreateTransferManager(ITransferProfile transferProfile, IFileManager sourceFileManager, IFileManager destinationFileManager,
                                                              ITransferRequestValidator transferRequestValidator, ITransferRequestProcessor transferRequestProcessor,
                                                              IConnectionValidator connectionValidator)
        {
            return new TransferManager(transferProfile, sourceFileManager, destinationFileManager, transferRequestValidator, transferRequestProcessor, connectionValidator);
        }

    }
}
