using System;

namespace FtpTransferCore.FileFolderConflictResolution
{
    /// <summary>
    /// Raised through ITransferSession.DirConflictOccurred when a folder conflict needs an answer.
    /// </summary>
    internal class DirConflictResolutionEventArgs : EventArgs
    {
    }
}
