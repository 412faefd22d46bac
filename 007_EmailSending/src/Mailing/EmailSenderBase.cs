/*
 * One state of a wrapped sender. Execute runs an operation through its lease only when the state the
 * operation moves the sender to is in this state's allowed list, and throws otherwise.
 */
namespace Mailing
{
    using System;
    using System.Collections.Generic;
    using Email.Contract;

    internal abstract class EmailSenderBase
    {
        protected IEmailSender innerSender;
        protected List<EmailSenderState> allowedStates;

        public abstract EmailSenderState State { get; }

        internal abstract void Send(IEmailMessage message);

        internal abstract void Dispose();

        internal abstract void Flush();

        protected void Execute(SenderLease lease)
        {
            if (!this.allowedStates.Contains(lease.TargetState))
            {
                throw new InvalidOperationException("A sender in state " + this.State + " may not move to " + lease.TargetState + ".");
            }
            lease.Run();
        }
    }
}
