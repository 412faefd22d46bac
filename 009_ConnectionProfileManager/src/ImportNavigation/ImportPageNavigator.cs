/*
 * Going forward copies the chosen file's name and path into the ImportPage step's data, hides
 * ConnectionPage and OptionsPage, and returns ImportPage; going back yields no page.
 */
using DSWizard;

namespace ImportNavigation
{
    //------------------------------------------------------------------------
    sealed class ImportPageNavigator : PageNavigator
    {
        //--------------------------------------------------------------------
        //                        Constructors
        //--------------------------------------------------------------------
        public ImportPageNavigator(Wizard wizard)
        {
            Wizard = wizard;
        } // constructor

        //--------------------------------------------------------------------
        //                        PageNavigator implementation
        //--------------------------------------------------------------------        
        public override IPage MoveNext()
        {
            // The cast requires the current page's data to be ImportSourceData; any other type
            // throws InvalidCastException.
            ImportSourceData sourceData = (ImportSourceData)Wizard.CurrentPage.GetPageData();
            IPage page = Wizard.GetPage(typeof(ImportPage));
            // ImportPage's data must implement IImportPageModel, or this cast throws before
            // anything is copied or hidden.
            IImportPageModel pageModel = (IImportPageModel)page.GetPageData();
            pageModel.ImportFileName = sourceData.ImportFileName;
            pageModel.ImportFilePath = sourceData.ImportFilePath;
            // Both pages are hidden on every forward move, so they are skipped afterwards; this
            // navigator never shows them again.
            Wizard.GetPage(typeof(ConnectionPage)).HidePage();
            Wizard.GetPage(typeof(OptionsPage)).HidePage();
            return page;
        } // MoveNext
        //--------------------------------------------------------------------

        public override IPage MoveBack()
        {
            // Null is returned unconditionally, so no back page is offered from here.
            return null;
        } // MoveBack

        //--------------------------------------------------------------------
    } // ImportPageNavigator
    //------------------------------------------------------------------------
} // ImportNavigation
