/*
 * Wraps one FileStream behind IFileStream, so callers can seek, read, write and close a file
 * through the interface. Every member forwards straight to the wrapped stream, so return values,
 * exceptions and position changes are exactly those of FileStream. The proxy opens and owns the
 * stream, and Close or Dispose releases it.
 */
namespace TransferEngine.FileManager
{
    using System;
    using System.IO;
    using System.Runtime.CompilerServices;

    public sealed class FileStreamProxy : IFileStream, IDisposable
    {
        /// <summary>
        /// Assigned once in the constructor and never replaced; after Close or Dispose, further
        /// reads, writes or seeks throw as on a closed FileStream.
        /// </summary>
        private readonly FileStream memberStream;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FileStreamProxy(string path, FileMode fileMode, FileAccess fileAccess)
        {
            // The file opens immediately, so a bad path, a mode such as FileMode.Open on a missing
            // file, or a sharing conflict throws here.
            this.memberStream = new FileStream(path, fileMode, fileAccess);
        }

        public long Position
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.memberStream.Position; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.memberStream.Position = value; }
        }

        public long Length
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.memberStream.Length; }
        }

        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.memberStream.Name; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Read(byte[] buffer, int offset, int count)
        {
            // Returns the bytes actually read, which can be fewer than count; zero means the end
            // of the file.
            return this.memberStream.Read(buffer, offset, count);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Write(byte[] buffer, int offset, int count)
        {
            this.memberStream.Write(buffer, offset, count);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Close()
        {
            this.memberStream.Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Close and Dispose release the same stream, and calling both is allowed because
            // FileStream tolerates repeated disposal.
            this.memberStream.Dispose();
        }
    }
}
