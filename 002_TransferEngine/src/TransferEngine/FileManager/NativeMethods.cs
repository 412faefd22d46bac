using System;
using System.Runtime.InteropServices;


namespace TransferEngine.FileManager
{
	/// <summary>
	/// Wraps the win32 to provide the native services
	/// </summary>
    public  static class NativeMethods
    {
		#region StructDefinitions
		/// <summary>
		/// The Struct that contains the information that Shell(32.dll) SHFileOperation 
		/// would use to peform opertion on file system
		/// </summary>		
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct SHFILEOPSTRUCT
        {
            /// <summary>
            /// The fields follow the native struct order exactly, with natural alignment; any
            /// reordering or resizing would break marshalling.
            /// </summary>
            public IntPtr hwnd;
            [MarshalAs(UnmanagedType.U4)]
            public int wFunc;
            public string pFrom;
            public string pTo;
            public short fFlags;
            [MarshalAs(UnmanagedType.Bool)]
            public bool fAnyOperationsAborted;
            public IntPtr hNameMappings;
            public string lpszProgressTitle;
        }
        #endregion

        #region ImportedMethods
        /// <summary>
		/// Imports the shell32.dll
		/// </summary>
		/// <param name="fileop">The fileop.</param>
		[DllImport("shell32.dll", CharSet = CharSet.Auto)]
        static extern int SHFileOperation(ref SHFILEOPSTRUCT fileop);


        /// <summary>
        /// Returns nonzero on success. The three byte counts are written into the ref arguments.
        /// </summary>
        [DllImport("kernel32", CharSet=CharSet.Auto)]
        public static extern int GetDiskFreeSpaceEx(
            string directoryName, 
            ref ulong freeBytesAvailable,
            ref ulong totalNumberOfBytes,
            ref ulong totalNumberOfFreeBytes);

        /// <summary>
        /// http://msdn.microsoft.com/en-us/library/windows/desktop/bb773621(v=vs.85).aspx
        /// Returns true if the specified URL path represents a file or folder 
        /// on a network and false if the specified URL is not a network resource.
        /// </summary>
        /// <param name="pszPath">The PSZ path.</param>
        [DllImport("shlwapi.dll")]
        public static extern bool PathIsNetworkPath(string pszPath);
		#endregion
				
		#region SystemCalls

        /// <summary>
        /// Deletes the file or folder to recycle bin.
        /// http://www.pinvoke.net/default.aspx/shell32/SHFileOperation.html
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns>0 if file/folder deleted successfuly and error code otherwise</returns>
        public static int DeleteFileOrFolderToRecycleBin(string filePath)
        {
            try
            {
                var fileop = new SHFILEOPSTRUCT();
                fileop.wFunc = 0x0003;               
                // The shell expects pFrom to be a list ended by a double null, so a single path
                // needs two terminating nulls.
                fileop.pFrom = filePath + '\0' + '\0';
                // These flag bits are passed to the shell unchanged, and the short cast keeps them
                // within the struct's field size.
                fileop.fFlags = (short)(0x0040 | 0x0010 | 0x0400 | 0x0004);              
                int result = SHFileOperation(ref fileop);
                // An aborted operation reports 1 even if the shell call itself returned 0.
                return fileop.fAnyOperationsAborted ? 1 : result;
            }
            catch (Exception)
            {
                // A managed exception during the call is reported as error code 2 instead of being
                // thrown.
                return 2;
            }
        }

       

        #endregion        
    }
}
