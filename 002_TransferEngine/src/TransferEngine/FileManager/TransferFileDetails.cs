/*
 * Describes one file to transfer: its source and destination directories, its name, the name to
 * use at the destination, and an offset. The directories and the name are fixed at construction.
 * NewFileName and ResumeOffset stay writable so later steps can change them.
 */
namespace TransferEngine.FileManager
{
    using System.Runtime.CompilerServices;

    public class TransferFileDetails
    {
        private string sourceDirectory;
        private string destinationDirectory;
        private string name;
        private string newFileName;
        /// <summary>
        /// The constructor never sets this, so it starts at 0 until assigned.
        /// </summary>
        private long resumeOffset;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TransferFileDetails(string sourceDirectory, string destinationDirectory, string name, string newFileName = "")
        {
            // A null, empty or whitespace-only newFileName falls back to name. For example, ("a",
            // "b", "report.txt", "  ") gives NewFileName "report.txt", and the default "" takes
            // the same path.
            this.NewFileName = string.IsNullOrWhiteSpace(newFileName) ? name : newFileName;
            this.Name = name;
            this.DestinationDirectory = destinationDirectory;
            this.SourceDirectory = sourceDirectory;
        }

        public string SourceDirectory { [MethodImpl(MethodImplOptions.NoInlining)] get => this.sourceDirectory; [MethodImpl(MethodImplOptions.NoInlining)] private set => this.sourceDirectory = value; }

        public string DestinationDirectory { [MethodImpl(MethodImplOptions.NoInlining)] get => this.destinationDirectory; [MethodImpl(MethodImplOptions.NoInlining)] private set => this.destinationDirectory = value; }

        public string Name { [MethodImpl(MethodImplOptions.NoInlining)] get => this.name; [MethodImpl(MethodImplOptions.NoInlining)] private set => this.name = value; }

        /// <summary>
        /// Unlike the directories and name, this setter is public. A later assignment of null or
        /// empty bypasses the constructor's fallback.
        /// </summary>
        public string NewFileName { [MethodImpl(MethodImplOptions.NoInlining)] get => this.newFileName; [MethodImpl(MethodImplOptions.NoInlining)] set => this.newFileName = value; }

        public long ResumeOffset { [MethodImpl(MethodImplOptions.NoInlining)] get => this.resumeOffset; [MethodImpl(MethodImplOptions.NoInlining)] set => this.resumeOffset = value; }
    }
}
