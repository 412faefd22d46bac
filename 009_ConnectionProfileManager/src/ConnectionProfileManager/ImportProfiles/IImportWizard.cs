/*
 * What ImportWizardLogic and ImportWizardPageNavigator need from the import wizard form: its button
 * states and texts, the main instruction, and the page list with its moves.
 */
using System;
using DSUtilities.Templates.Wizard;

namespace ConnectionProfileManager.ImportProfiles
{
    public interface IImportWizard
    {
        bool IsNextButtonVisible { get; set; }
        string CancelButtonText { get; set; }
        bool IsBackButtonVisible { get; set; }
        bool IsNextButtonEnabled { get; set; }
        bool IsAcceptButtonEnabled { get; set; }
        bool IsCancelButtonEnabled { get; set; }
        bool IsBackButtonEnabled { get; set; }
        string MainInstructionText { get; set; }
        IPage CurrentPage { get; }

        void SetAcceptButtonAsClose();
        void Close();
        void RaiseTryAfmLinkClickedEvent();
        void AddPage(IPage page);
        IPage MoveNext();
        IPage MoveBack();
        IPage GetPage(Type pageType);
    }
}
