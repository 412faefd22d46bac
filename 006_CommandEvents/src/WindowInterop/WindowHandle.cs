/*
 * Presents a WPF window's native handle as a Windows Forms IWin32Window; the handle is read once
 * at construction and is never refreshed.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Interop;

namespace WindowInterop
{
	internal class WindowHandle : System.Windows.Forms.IWin32Window
	{
		public IntPtr Handle
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return handle;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				handle = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public WindowHandle(System.Windows.Window window)
		{
			// This is zero if the window has no native window yet.
			this.Handle = new WindowInteropHelper(window).Handle;
		}

		private IntPtr handle;
	}
}
