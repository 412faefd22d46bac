/*
 * Decides whether a file request falls under a delete rule. It combines four filters built once
 * from the rule's settings. Matches accepts a request only when every enabled filter accepts it;
 * disabled filters are skipped, so with none enabled every request matches. DeletesEmptyFolders
 * passes the rule's folder option straight through.
 */
using AlneVan.AutomatedTransfers;
namespace AutomatedTransferFilters
{
    internal class AutomatedTransferFilter
    {
        public AutomatedTransferFilter(TransferProfiles.DeleteOptions.IDeleteOptionSettings settings)
        {
            _settings = settings;
            _modificationDateFilter = new ModificationDateFilters.ModificationDateFilter(settings.ModificationDateSettings);
            _fileSizeFilter = new FileSizeFilters.FileSizeFilter(settings.FileSizeSettings);
            _fileNameFilter = new FileNameFilters.FileNameFilter(settings.FileNameSettings);
            _fileTypeFilter = new FileTypeFilters.FileTypeFilter(settings.FileTypeSettings);
        }

        public bool Matches(IAutomatedTransferRequest request)
        {
            // The enabled flags are read from the settings on each call, while the filters
            // themselves were built once, in the constructor.
            bool isModificationDateFilterEnabled = _settings.ModificationDateSettings.IsEnabled;
            bool isFileSizeFilterEnabled = _settings.FileSizeSettings.IsEnabled;
            bool isFileNameFilterEnabled = _settings.FileNameSettings.IsEnabled;
            bool isFileTypeFilterEnabled = _settings.FileTypeSettings.IsEnabled;
            // The filters run in a fixed order: date, size, name, type. The first one that rejects
            // the request ends the check, and later filters are never consulted.
            if (isModificationDateFilterEnabled && !_modificationDateFilter.Matches(request))
            {
                return false;
            }
            if (isFileSizeFilterEnabled && !_fileSizeFilter.Matches(request))
            {
                return false;
            }
            if (isFileNameFilterEnabled && !_fileNameFilter.Matches(request))
            {
                return false;
            }
            if (isFileTypeFilterEnabled && !_fileTypeFilter.Matches(request))
            {
                return false;
            }
            return true;
        }

        public bool DeletesEmptyFolders()
        {
            return _settings.IsToDeleteEmptyFolders;
        }

        private readonly TransferProfiles.DeleteOptions.IDeleteOptionSettings _settings;

        private readonly ModificationDateFilters.ModificationDateFilter _modificationDateFilter;

        private readonly FileSizeFilters.FileSizeFilter _fileSizeFilter;

        private readonly FileNameFilters.FileNameFilter _fileNameFilter;

        private readonly FileTypeFilters.FileTypeFilter _fileTypeFilter;
    }
}
