/*
 * The e-mail contract: the sender that the caller hands in, the message it sends, and the states a
 * sender moves through.
 */
namespace Email.Contract
{
    using System;

    internal interface IEmailSender : IDisposable
    {
        void Send(IEmailMessage message);
    }

    internal interface IEmailMessage
    {
    }

    internal enum EmailSenderState
    {
        Preparing,
        Failed,
        Disposing
    }
}
