using System.Threading;

namespace TransferEngine.TransferManagers
{
    /// <summary>
    /// Counts the parallel transfer managers running in this process. Workers sleep this many
    /// milliseconds before each pick, so the count never drops below zero.
    /// </summary>
    internal static class RunningTransferManagerCounter
    {
        private static int counter;

        internal static void Increment()
        {
            Interlocked.Increment(ref counter);
        }

        internal static void Decrement()
        {
            int current;
            do
            {
                current = counter;
                if (current == 0)
                {
                    return;
                }
            }
            while (Interlocked.CompareExchange(ref counter, current - 1, current) != current);
        }

        internal static int GetCounter()
        {
            return Volatile.Read(ref counter);
        }
    }
}
