/*
 * Exposes a WPF window's native handle through IWin32Window, so Windows Forms dialogs can take
 * that window as their owner.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Forms;
using System.Windows.Threading;

namespace WindowHandles
{
    internal class WindowHandle : System.Windows.Forms.IWin32Window
    {
        private IntPtr handle;
        public IntPtr Handle
        {
            get
            {
                return handle;
            }
            private set
            {
                handle = value;
            }
        }
        public WindowHandle(System.Windows.Window window)
        {
            // The handle is read only here, so it stays IntPtr.Zero if the window has no native
            // window yet.
            Handle = new WindowInteropHelper(window).Handle;
        }
    }
}
