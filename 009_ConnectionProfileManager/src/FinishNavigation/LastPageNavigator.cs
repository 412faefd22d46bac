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
        internal LastPageNavigator(Wizard wizard)
        {
            Wizard = wizard;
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
            IPage previousPage = Wizard.GetPage(typeof(PreviousPage));
            // ProfilePage is hidden on every back move, and this navigator never shows it again.
            Wizard.GetPage(typeof(ProfilePage)).HidePage();
            return previousPage;
        } // MoveBack        
    } // LastPageNavigator    
} // Namespace FinishNavigation
