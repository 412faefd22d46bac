/*
 * Declares a profile step's page data: a profile name and three read-only flags,
 * OpenConnectionUsingFileManager, CreateAnotherProfile and DoNothing; as IPageData it is obtained
 * through a page's GetPageData and then cast.
 */
using System;
using DSWizard;

namespace ProfileSelection
{
    interface IProfileSelection : DSWizard.IPageData
    {
        //--------------------------------------------------------------------
        String ProfileName { get; }
        //--------------------------------------------------------------------
        bool OpenConnectionUsingFileManager { get; }
        //--------------------------------------------------------------------
        bool CreateAnotherProfile { get; }
        //--------------------------------------------------------------------
        bool DoNothing { get; }
        //--------------------------------------------------------------------
    } // IProfileSelection
    //------------------------------------------------------------------------
} // Namespace
