namespace TransferEngine.Language
{
    /// <summary>
    /// Fixed texts of request validation. A copy made into its own folder is named
    /// "name - Copy (n).ext".
    /// </summary>
    internal static class Constants
    {
        internal const string CopyString = " - Copy (";
        internal const string CloseParenthesisString = ")";
        internal const string AccessDeniedMessage = "Access is denied.";
        internal const string NetworkPathIndicator = @"\\";
    }
}
