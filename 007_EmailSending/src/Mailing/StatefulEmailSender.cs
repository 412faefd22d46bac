/*
 * Wraps an IEmailSender: the constructor stores it and builds the allowed-state list, then Send
 * and Dispose each pass a lease around an operation object to the inherited Execute. Flush does
 * nothing.
 */
namespace Mailing
{
    using System.Collections.Generic;
    using Email.Contract;

    internal class StatefulEmailSender : EmailSenderBase
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public StatefulEmailSender(IEmailSender emailSender)
        {
            // The wrapped sender must be stored before InitializeGoodStates and any later call,
            // because both operations are built from it.
            this.innerSender = emailSender;
            this.InitializeGoodStates();
        }

        public override EmailSenderState State
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Always Failed, whatever the wrapped sender does, and Failed is not in the
                // allowed list.
                return EmailSenderState.Failed;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal override void Send(IEmailMessage message)
        {
            // If Execute throws, the next line is skipped and the message is not sent.
            this.Execute(new SenderLease(new SendOperation(this.innerSender)));
            this.innerSender.Send(message);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal override void Dispose()
        {
            // Unlike Send, this makes no direct call on the wrapped sender afterwards.
            this.Execute(new SenderLease(new DisposeOperation(this.innerSender)));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitializeGoodStates()
        {
            // Each construction replaces the list, so instances never share it.
            this.allowedStates = new List<EmailSenderState>()
                {
                    EmailSenderState.Preparing,
                    EmailSenderState.Disposing
                };
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal override void Flush()
        {
        }
    }
}
