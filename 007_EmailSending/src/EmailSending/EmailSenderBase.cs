/*
 * One state of a wrapped sender that reports the state and holds the states it may move to.
 */
using System.Collections.Generic;

namespace EmailSending
{
    internal abstract class EmailSenderBase
    {
        protected Email.Contract.IEmailSender Sender { get; set; }

        protected List<Email.Contract.EmailSenderState> States { get; set; }

        public abstract Email.Contract.EmailSenderState GetState();
    }
}
