/*
 * Event data of ITransferSession.DirConflictOccurred: a folder conflict that needs an answer.
 */
using System;

namespace FtpTransferCore.FileFolderConflictResolution
{
    internal class DirConflictResolutionEventArgs : EventArgs
    {
    }
}
