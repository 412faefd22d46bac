/*
 * A single-method contract that judges one exception per call.
 */
using System;

namespace ErrorReporter
{
    public interface IExceptionFilter
    {
        /// <summary>
        /// Returns true to mark the given exception for exclusion.
        /// </summary>
        bool ShouldFilterOutException(Exception ex);
    }
}
