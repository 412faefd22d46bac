/*
 * Reads the headers of a Portable Executable file from a stream. Each header is read by seeking to
 * an offset and copying raw bytes into sequential structs that mirror the on-disk layout. The DOS
 * header is read from the start of the stream, and its NewHeaderOffset field locates the later
 * headers. The COFF entry and both extended headers are read from that same offset, so they are
 * alternative views of the same bytes. Every read goes through ReadStruct, which takes exactly the
 * struct's marshalled size and throws rather than return a partial struct.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
namespace PeFileReaders
{
    internal static class PeStructReader
    {
        /// <summary>
        /// Needs a seekable stream, because it always rewinds to offset zero before reading.
        /// </summary>
        private static DosHeader ReadDosHeader(Stream stream)
        {
            stream.Seek(0L, SeekOrigin.Begin);
            return ReadStruct<DosHeader>(stream);
        }

        private static T ReadStruct<T>(Stream stream)
        {
            // The byte count is the marshalled struct size. For DosHeader it is 64: fourteen
            // ushorts (28 bytes), then two uints (36), two ushorts (40), five uints (60) and the
            // int (64).
            int size = Marshal.SizeOf(typeof(T));
            IntPtr buffer = IntPtr.Zero;
            try
            {
                // PtrToStructure works from an unmanaged pointer, so the bytes pass through a
                // temporary native buffer.
                buffer = Marshal.AllocCoTaskMem(size);
                if (buffer == IntPtr.Zero)
                {
                    throw new InvalidOperationException();
                }
                var bytes = new byte[size];
                // A single Read must return the full size. A short read, including one caused by
                // reaching the end of the stream, throws instead of yielding a half-filled struct.
                if (stream.Read(bytes, 0, size) != size)
                {
                    throw new InvalidOperationException();
                }
                Marshal.Copy(bytes, 0, buffer, size);
                // Struct fields map onto the bytes in declaration order, so reordering or resizing
                // any field shifts every field after it.
                return (T)Marshal.PtrToStructure(buffer, typeof(T));
            }
            finally
            {
                // The release sits in finally, so the buffer is freed on the throwing paths as
                // well.
                if (buffer != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(buffer);
                }
            }
        }

        /// <summary>
        /// Reads from the position held in the DOS header, so the DOS header has to be read first.
        /// </summary>
        private static CoffHeaderEntry ReadCoffHeader(Stream stream, DosHeader dosHeader)
        {
            stream.Seek(dosHeader.NewHeaderOffset, SeekOrigin.Begin);
            return ReadStruct<CoffHeaderEntry>(stream);
        }

        private static ExtendedHeader ReadExtendedHeader(Stream stream, DosHeader dosHeader)
        {
            stream.Seek(dosHeader.NewHeaderOffset, SeekOrigin.Begin);
            return ReadStruct<ExtendedHeader>(stream);
        }

        private static ExtendedHeader64 ReadExtendedHeader64(Stream stream, DosHeader dosHeader)
        {
            stream.Seek(dosHeader.NewHeaderOffset, SeekOrigin.Begin);
            return ReadStruct<ExtendedHeader64>(stream);
        }

        /// <summary>
        /// Seven fields totalling 20 bytes, with no padding between them.
        /// </summary>
        private struct CoffFileHeader
        {
            public readonly ushort Machine;

            private readonly ushort NumberOfSections;

            private readonly uint TimeDateStamp;

            private readonly uint PointerToSymbolTable;

            private readonly uint NumberOfSymbols;

            private readonly ushort SizeOfOptionalHeader;

            public readonly ushort Characteristics;
        }

        /// <summary>
        /// Offset takes the first four bytes at NewHeaderOffset, and Header takes the 20 bytes that
        /// follow.
        /// </summary>
        private struct CoffHeaderEntry
        {
            public readonly uint Offset;

            public readonly CoffFileHeader Header;
        }

        /// <summary>
        /// The 64-bit layout has no BaseOfData, and its ImageBase and stack and heap sizes are
        /// ulongs. It stops at NumberOfRvaAndSizes, so no data directories are read.
        /// </summary>
        private struct OptionalHeader64
        {
            public readonly ushort Magic;

            private readonly byte MajorLinkerVersion;

            private readonly byte MinorLinkerVersion;

            private readonly uint SizeOfCode;

            private readonly uint SizeOfInitializedData;

            private readonly uint SizeOfUninitializedData;

            private readonly uint AddressOfEntryPoint;

            private readonly uint BaseOfCode;

            private readonly ulong ImageBase;

            private readonly uint SectionAlignment;

            private readonly uint FileAlignment;

            private readonly ushort MajorOperatingSystemVersion;

            private readonly ushort MinorOperatingSystemVersion;

            private readonly ushort MajorImageVersion;

            private readonly ushort MinorImageVersion;

            private readonly ushort MajorSubsystemVersion;

            private readonly ushort MinorSubsystemVersion;

            private readonly uint Win32VersionValue;

            private readonly uint SizeOfImage;

            private readonly uint SizeOfHeaders;

            private readonly uint CheckSum;

            private readonly ushort Subsystem;

            private readonly ushort DllCharacteristics;

            private readonly ulong SizeOfStackReserve;

            private readonly ulong SizeOfStackCommit;

            private readonly ulong SizeOfHeapReserve;

            private readonly ulong SizeOfHeapCommit;

            private readonly uint LoaderFlags;

            private readonly uint NumberOfRvaAndSizes;
        }

        /// <summary>
        /// The 32-bit layout keeps BaseOfData and uses uints where the 64-bit layout uses ulongs.
        /// </summary>
        private struct OptionalHeader32
        {
            public readonly ushort Magic;

            private readonly byte MajorLinkerVersion;

            private readonly byte MinorLinkerVersion;

            private readonly uint SizeOfCode;

            private readonly uint SizeOfInitializedData;

            private readonly uint SizeOfUninitializedData;

            private readonly uint AddressOfEntryPoint;

            private readonly uint BaseOfCode;

            private readonly uint BaseOfData;

            private readonly uint ImageBase;

            private readonly uint SectionAlignment;

            private readonly uint FileAlignment;

            private readonly ushort MajorOperatingSystemVersion;

            private readonly ushort MinorOperatingSystemVersion;

            private readonly ushort MajorImageVersion;

            private readonly ushort MinorImageVersion;

            private readonly ushort MajorSubsystemVersion;

            private readonly ushort MinorSubsystemVersion;

            private readonly uint Win32VersionValue;

            private readonly uint SizeOfImage;

            private readonly uint SizeOfHeaders;

            private readonly uint CheckSum;

            private readonly ushort Subsystem;

            private readonly ushort DllCharacteristics;

            private readonly uint SizeOfStackReserve;

            private readonly uint SizeOfStackCommit;

            private readonly uint SizeOfHeapReserve;

            private readonly uint SizeOfHeapCommit;

            private readonly uint LoaderFlags;

            private readonly uint NumberOfRvaAndSizes;
        }

        /// <summary>
        /// Signature, then the 20-byte file header, then the 32-bit optional header. Only the
        /// optional header is exposed.
        /// </summary>
        private struct ExtendedHeader
        {
            private readonly uint Signature;

            private readonly CoffFileHeader FileHeader;

            public readonly OptionalHeader32 OptionalHeader;
        }

        /// <summary>
        /// The same shape as ExtendedHeader, but with the 64-bit optional header.
        /// </summary>
        private struct ExtendedHeader64
        {
            private readonly uint Signature;

            private readonly CoffFileHeader FileHeader;

            public readonly OptionalHeader64 OptionalHeader;
        }

        /// <summary>
        /// A 64-byte layout whose only exposed fields are Magic, the first two bytes, and
        /// NewHeaderOffset, the last four.
        /// </summary>
        private struct DosHeader
        {
            public readonly ushort Magic;

            private readonly ushort BytesOnLastPage;

            private readonly ushort PagesInFile;

            private readonly ushort Relocations;

            private readonly ushort HeaderSizeInParagraphs;

            private readonly ushort MinExtraParagraphs;

            private readonly ushort MaxExtraParagraphs;

            private readonly ushort InitialSs;

            private readonly ushort InitialSp;

            private readonly ushort Checksum;

            private readonly ushort InitialIp;

            private readonly ushort InitialCs;

            private readonly ushort RelocationTableAddress;

            private readonly ushort OverlayNumber;

            private readonly uint Reserved1A;

            private readonly uint Reserved1B;

            private readonly ushort OemId;

            private readonly ushort OemInfo;

            private readonly uint Reserved2A;

            private readonly uint Reserved2B;

            private readonly uint Reserved2C;

            private readonly uint Reserved2D;

            private readonly uint Reserved2E;

            /// <summary>
            /// This value is signed and goes to Seek unchanged as the absolute position of the
            /// later headers.
            /// </summary>
            public readonly int NewHeaderOffset;
        }
    }
}
