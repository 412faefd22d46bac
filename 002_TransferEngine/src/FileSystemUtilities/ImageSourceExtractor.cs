using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace FileSystemUtilities
{
    /// <summary>
    /// Turns the shell's icons for folders and file types into WPF image sources. Returns null
    /// when the shell has no icon.
    /// </summary>
    public sealed class ImageSourceExtractor
    {
        private const uint FileAttributeDirectory = 0x10;
        private const uint FileAttributeNormal = 0x80;
        private const uint SmallIconFlag = 0x1;
        private const uint UseFileAttributesFlag = 0x10;
        private const uint IconFlag = 0x100;

        private static readonly ImageSourceExtractor instance = new ImageSourceExtractor();

        private ImageSourceExtractor()
        {
        }

        public static ImageSourceExtractor Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The shell's generic folder icon.
        /// </summary>
        public static ImageSource GetFolderImageSource()
        {
            return GetShellIcon("folder", FileAttributeDirectory, UseFileAttributesFlag | SmallIconFlag);
        }

        /// <summary>
        /// The icon of the folder at the given path, which may be a custom one.
        /// </summary>
        public static ImageSource GetFolderImageSource(string folderPath)
        {
            return GetShellIcon(folderPath, 0, SmallIconFlag);
        }

        /// <summary>
        /// The icon the shell shows for files with the given extension, such as ".txt".
        /// </summary>
        public ImageSource GetImageSourceForExtension(string extension, bool smallIcon)
        {
            return GetShellIcon("file" + extension, FileAttributeNormal, UseFileAttributesFlag | (smallIcon ? SmallIconFlag : 0));
        }

        private static ImageSource GetShellIcon(string path, uint fileAttributes, uint flags)
        {
            var fileInfo = new ShellFileInfo();
            if (SHGetFileInfo(path, fileAttributes, ref fileInfo, (uint)Marshal.SizeOf(fileInfo), flags | IconFlag) == IntPtr.Zero
                || fileInfo.IconHandle == IntPtr.Zero)
            {
                return null;
            }

            try
            {
                ImageSource imageSource = Imaging.CreateBitmapSourceFromHIcon(fileInfo.IconHandle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                // Frozen so that views on any thread can show it.
                imageSource.Freeze();
                return imageSource;
            }
            finally
            {
                DestroyIcon(fileInfo.IconHandle);
            }
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct ShellFileInfo
        {
            public IntPtr IconHandle;
            public int IconIndex;
            public uint Attributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string DisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string TypeName;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SHGetFileInfo(string path, uint fileAttributes, ref ShellFileInfo fileInfo, uint fileInfoSize, uint flags);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DestroyIcon(IntPtr iconHandle);
    }
}
