/*
 * The states a wizard page reports: Invalid, Working and Finished for input pages, Busy, Success and
 * Error for pages that run a task.
 */
namespace DSUtilities.Templates.Wizard
{
    public enum PageStatus
    {
        Invalid,
        Working,
        Finished,
        Busy,
        Success,
        Error
    }
}
