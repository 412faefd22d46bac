/*
 * Static fields hold process-wide UI settings and a status message, and OpenLink opens links with
 * two fallbacks. Defaults are scale 1, dark theme on and an empty message; the other fields stay
 * false or null.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Resources;

namespace ShellLauncher
{
	internal sealed class Shell
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private Shell()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void OpenLink(string url)
		{
			try
			{
				// Hands the link to the shell's default handler; any failure goes on to the second
				// attempt.
				Process.Start(url);
			}
			catch (Exception)
			{
				try
				{
					// Runs the program named by resource 140 with the link as its argument; only a
					// Win32Exception reaches the notice.
					Process.Start(StringResources.GetString(140), url);
				}
				catch (Win32Exception)
				{
					MessageBox.Show(StringResources.GetString(160), StringResources.GetString(348), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static Shell()
		{
			Shell.Scale = 1f;
			Shell.UseDarkTheme = true;
			Shell.Message = string.Empty;
		}

		public static bool IsInitialized;

		public static float Scale;

		public static string Caption;

		public static bool ShowHints;

		public static bool UseDarkTheme;

		public static bool AllowRetry;

		public static bool IsCompact;

		public static bool EnableLogging;

		public static bool IsQuiet;

		public static bool ShowSplash;

		public static WindowInterop.WindowHandle MainWindow;

		public static bool HasUpdate;

		public static bool IsFirstRun;

		public static bool IsBusy;

		public static string Message;

		public static bool KeepOpen;
	}
}
