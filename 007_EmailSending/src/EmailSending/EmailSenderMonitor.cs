/*
 * Wraps an email sender: the constructor stores it and starts an empty state list, while the
 * reported state stays fixed at Disposing.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace EmailSending
{
    internal class EmailSenderMonitor : EmailSenderBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EmailSenderMonitor(Email.Contract.IEmailSender sender)
        {
            Sender = sender;
            // Every new monitor begins with an empty States list.
            InitializeStates();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public override Email.Contract.EmailSenderState GetState()
        {
            // Same result whatever Sender or States hold.
            return Email.Contract.EmailSenderState.Disposing;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeStates()
        {
            States = new List<Email.Contract.EmailSenderState>();
        }
    }
}
