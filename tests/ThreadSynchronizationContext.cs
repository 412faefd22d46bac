using System.Threading;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>
    /// Runs what a BackgroundWorker posts (progress, completion) in the calling thread's message loop,
    /// as a program's UI thread does. Mono's own WindowsFormsSynchronizationContext posts to the thread
    /// that first made a control, which under xunit may be another test's thread that never pumps.
    /// </summary>
    internal sealed class ThreadSynchronizationContext : SynchronizationContext
    {
        private readonly Control control = new Control();

        private ThreadSynchronizationContext()
        {
            control.CreateControl();
        }

        internal static void Install()
        {
            WindowsFormsSynchronizationContext.AutoInstall = false;
            SetSynchronizationContext(new ThreadSynchronizationContext());
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            control.BeginInvoke(d, state);
        }
    }
}
