/*
 * The background worker that runs the import of the profiles page.
 */
using System.ComponentModel;

namespace ProfilesImportWizard
{
    internal sealed class ImportWorker : BackgroundWorker
    {
    }
}
