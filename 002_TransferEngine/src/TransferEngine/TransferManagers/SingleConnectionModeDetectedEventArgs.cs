/*
 * Carries a source and a destination file manager to event handlers. Both start null after the
 * parameterless constructor and are filled in through their public setters.
 */
using System;
using TransferEngine.FileManager;

namespace TransferEngine.TransferManagers
{
    public class SingleConnectionModeDetectedEventArgs : EventArgs
    {
        IFileManager sourceFileManager;
        IFileManager destinationFileManager;

        public IFileManager SourceFileManager { get => sourceFileManager; set => sourceFileManager = value; }
        public IFileManager DestinationFileManager { get => destinationFileManager; set => destinationFileManager = value; }
        public SingleConnectionModeDetectedEventArgs() { }
        
    }
}
