#pragma warning disable 1591

using System;

namespace App.WindowInterop
{
    internal static class WindowNativeMethods
    {
		[System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessage")]
		public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp);

        [System.Runtime.InteropServices.DllImport("uxtheme.dll", EntryPoint = "SetWindowTheme", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
		public static extern int SetWindowTheme(IntPtr hWnd, string appname, string idlist);
	}
}
