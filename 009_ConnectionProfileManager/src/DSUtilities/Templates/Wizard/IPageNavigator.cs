/*
 * Picks the page a wizard moves to from its current page; null means no move.
 */
namespace DSUtilities.Templates.Wizard
{
    public interface IPageNavigator
    {
        IPage MoveNext();

        IPage MoveBack();
    }
}
