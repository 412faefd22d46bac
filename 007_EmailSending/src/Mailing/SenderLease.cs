/*
 * Hands one operation to EmailSenderBase.Execute, which checks its target state and then runs it.
 */
namespace Mailing
{
    using Email.Contract;

    internal class SenderLease
    {
        private readonly SenderOperation operation;

        public SenderLease(SenderOperation operation)
        {
            this.operation = operation;
        }

        internal EmailSenderState TargetState
        {
            get { return this.operation.TargetState; }
        }

        internal void Run()
        {
            this.operation.Run();
        }
    }
}
