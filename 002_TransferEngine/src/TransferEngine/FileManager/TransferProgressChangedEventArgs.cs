/*
 * Event data for one progress update of a transfer: the action, the target path, the percent
 * complete, the file size, the bytes moved so far and the current rate in bytes per second. All
 * values are fixed at construction.
 */
namespace TransferEngine.FileManager
{
    public class TransferProgressChangedEventArgs : System.EventArgs
    {
        public TransferProgressChangedEventArgs(TransferAction action,
            string targetPath,
            double progressPercent,
            long fileSize,
            long bytesTransferred,
            long bytesPerSecond)
        {
            BytesTransferred = bytesTransferred;
            FileSize = fileSize;
            ProgressPercent = progressPercent;
            TargetPath = targetPath;
            Action = action;
            BytesPerSecond = bytesPerSecond;
        }

        public TransferAction Action { get; private set; }
        public string TargetPath { get; private set; }
        /// <summary>
        /// The value is stored as given; nothing checks it against BytesTransferred and FileSize.
        /// </summary>
        public double ProgressPercent { get; private set; }
        public long FileSize { get; private set; }
        public long BytesTransferred { get; private set; }
        public long BytesPerSecond { get; private set; }
    }
}
