/*
 * Immutable description of one file move: the file name, its source and destination directories,
 * the TransferAction to perform and a byte offset to resume from. A constructor sets every value
 * once, and callers read them through private-set properties.
 */
namespace TransferEngine.FileManager
{
    public class MoveFileParameters
    {    
        public string FileName { get; private set; }
        public string SourceDirectoryPath { get; private set; }
        public string DestinationDirectoryPath { get; private set; }
        public long ResumeOffset { get; private set; }
        public TransferAction Action { get; private set; }

        public MoveFileParameters(string fileName,
                                  string sourceDirectoryPath,
                                  string destinationDirectoryPath,
                                  TransferAction action,
                                  long resumeOffset)
        {
            FileName = fileName;
            SourceDirectoryPath = sourceDirectoryPath;
            DestinationDirectoryPath = destinationDirectoryPath;
            Action = action;            
            ResumeOffset = resumeOffset;
        }

        /// <summary>
        /// This overload is for a transfer with no resume, so ResumeOffset is 0 and the file starts
        /// from its first byte.
        /// </summary>
        public MoveFileParameters(string fileName,
                                  string sourceDirectoryPath,
                                  string destinationDirectoryPath,
                                  TransferAction action)
        {
            FileName = fileName;
            SourceDirectoryPath = sourceDirectoryPath;
            DestinationDirectoryPath = destinationDirectoryPath;
            Action = action;
            ResumeOffset = 0;
        }
    }
}
