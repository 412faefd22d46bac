/*
 * Carries one error message string as event data, fixed once the object is constructed.
 */
using System;

namespace TransferEngine.FileManager
{
    public class ErrorOccurredEventArgs : EventArgs
    {
        public ErrorOccurredEventArgs(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; private set; }
    }
}
