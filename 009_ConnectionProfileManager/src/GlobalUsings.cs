/*
 * Joins names that the files use to the types that hold them: the import wizard's last page is
 * ProfilesImportWizard.ProfilesImportPage, and the backup page's profiles are TransferEngine's.
 * The backup page's SendMessage is 005's.
 */
global using ProfilesImporterPage = ProfilesImportWizard.ProfilesImportPage;
global using ITransferProfile = TransferEngine.TransferManagers.TransferProfiles.ITransferProfile;
global using WinApi = App.WindowInterop.WindowNativeMethods;
