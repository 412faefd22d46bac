/*
 * Going back from this final step returns the PreviousPage step and hides ProfilePage on the way;
 * going forward yields no page.
 */
using DSWizard;

namespace FinishNavigation
{
    //------------------------------------------------------------------------
    sealed class LastPageNavigator : PageNavigator
    {
        //--------------------------------------------------------------------
        //                        Constructors
        //--------------------------------------------------------------------
        internal LastPageNavigator(Wizard e)
        {
            Wizard = e;
        } // constructor

        //--------------------------------------------------------------------
        //                        PageNavigator implementation
        //--------------------------------------------------------------------        
        public override IPage MoveNext()
        {
            // Null is returned unconditionally, so no forward page is offered from here.
            return null;
        } // MoveNext
        //--------------------------------------------------------------------

        public override IPage MoveBack()
        {
            IPage file = Wizard.GetPage(typeof(PreviousPage));
            // ProfilePage is hidden on every back move, and this navigator never shows it again.
            Wizard.GetPage(typeof(ProfilePage)).HidePage();
            return file;
        } // MoveBack        
    } // LastPageNavigator    
} // Namespace FinishNavigation
