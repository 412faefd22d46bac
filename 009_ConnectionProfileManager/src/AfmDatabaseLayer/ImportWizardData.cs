/*
 * What the import wizard's pages share: the backup file chosen on the first page.
 */
namespace AfmDatabaseLayer
{
    public static class ImportWizardData
    {
        /// <summary>
        /// The chosen backup file's full name, or null while none is chosen.
        /// </summary>
        public static string BackupFileFullName { get; internal set; }
    }
}
