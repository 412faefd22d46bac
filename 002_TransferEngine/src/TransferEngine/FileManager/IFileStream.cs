using System;

namespace TransferEngine.FileManager
{
    /// <summary>
    /// The part of a file stream that a copy uses.
    /// </summary>
    public interface IFileStream : IDisposable
    {
        long Position { get; set; }
        long Length { get; }
        string Name { get; }
        int Read(byte[] buffer, int offset, int count);
        void Write(byte[] buffer, int offset, int count);
        void Close();
    }
}
