/*
 * Picks an example by the first argument and returns that example's exit code; every Run gets the
 * whole args array, so its own arguments begin at index 1.
 */
using System;

namespace Examples
{
    /// <summary>
    /// Plays the caller's part for each library part: the first argument names the example.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            // With no arguments the empty string reaches the default case, which prints the usage
            // text and returns exit code 2.
            switch (args.Length > 0 ? args[0] : "")
            {
                case "email": return EmailExample.Run(args);
                case "open-link": return OpenLinkExample.Run(args);
                case "transfer": return TransferExample.Run(args);
                case "import-wizard": return ImportWizardExample.Run(args);
                case "backup": return BackupExample.Run(args);
                case "sort-menu": return SortMenuExample.Run(args);
                default:
                    Console.Error.WriteLine("usage: Examples.exe <example> [arguments]");
                    return 2;
            }
        }
    }
}
