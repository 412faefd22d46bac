/*
 * Describes one request in the form that the validator and processor interfaces receive it, and
 * System supplies the DateTime of RetryTime.
 */
using System;

namespace TransferEngine.TransferManagers
{
    /// <summary>
    /// One file or folder to transfer, move or delete, and its progress through the managers.
    /// </summary>
    public interface ITransferRequest
    {
        ActionType Action { get; set; }
        /// <summary>
        /// Callers that hold this interface can read the direction but cannot set it.
        /// </summary>
        TransferDirection TransferDirection { get; }
        FileTransferMode FileTransferMode { get; set; }
        FolderTransferMode FolderTransferMode { get; set; }
        /// <summary>
        /// This is settable, so code holding the request can move it among the TransferRequestState
        /// values.
        /// </summary>
        TransferRequestState TransferRequestState { get; set; }
        ParentDirectoryInfo ParentDirectoryInfo { get; }
        string Guid { get; }
        string FileName { get; }
        string NewFileName { get; set; }
        bool IsFolder { get; }
        string SourceFolderPath { get; }
        string DestinationFolderPath { get; }
        string SourceName { get; set; }
        string Status { get; set; }
        string ErrorMessage { get; set; }
        DateTime RetryTime { get; set; }
        bool isProcessed { get; set; }

        void Validate();
    }
}
