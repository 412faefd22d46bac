using System;

namespace Examples
{
    /// <summary>
    /// Opens a link as the program does, through the shell, then the fallback program, then
    /// the notice.
    /// </summary>
    internal static class OpenLinkExample
    {
        public static int Run(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: Examples.exe open-link URL");
                return 2;
            }
            ShellLauncher.Shell.OpenLink(args[1]);
            Console.WriteLine("OpenLink returned.");
            return 0;
        }
    }
}
