/*
 * Disposes the object passed by reference and then nulls the caller's variable, so a later call
 * sees null and does nothing.
 */
using System.Runtime.CompilerServices;
using System;

namespace TransferEngine
{
    public static class Disposer
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Dispose<T>(ref T disposable) where T : class, IDisposable
        {
            if (disposable == null)
                return;

            disposable.Dispose();
            disposable = null!;
        }
    }
}
