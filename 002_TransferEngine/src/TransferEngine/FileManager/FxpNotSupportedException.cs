/*
 * Exception type that carries no message, inner exception or data of its own.
 */
using System;

namespace TransferEngine.FileManager
{
    public class FxpNotSupportedException : Exception
    {
        public FxpNotSupportedException()
        {}
    }
}
