namespace TransferEngine.Language
{
    internal static class Resources
    {
        /// <summary>
        /// First name tried for a copy of a folder into its own folder; {0} is the folder name.
        /// </summary>
        internal static string CopyTextForFolder
        {
            get { return "{0} - Copy"; }
        }
    }
}
