/*
 * The import wizard's second page: the profiles read from the chosen backup file.
 */
using System;
using DSUtilities.Templates.Wizard;

namespace ConnectionProfileManager.ImportProfiles
{
    public interface IProfilesRetrieverPage : IPage
    {
        event EventHandler TryAfmLinkClicked;
    }
}
