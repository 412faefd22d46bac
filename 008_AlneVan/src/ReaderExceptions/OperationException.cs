/*
 * An exception that carries only a message.
 */
using System;
namespace ReaderExceptions
{
    internal class OperationException : System.Exception
    {
        public OperationException(string message) : base(message)
        {
        }
    }
}
