/*
 * An operation on the wrapped sender, and the state it moves the sender to.
 */
namespace Mailing
{
    using Email.Contract;

    internal abstract class SenderOperation
    {
        protected readonly IEmailSender sender;

        protected SenderOperation(IEmailSender sender, EmailSenderState targetState)
        {
            this.sender = sender;
            this.TargetState = targetState;
        }

        internal EmailSenderState TargetState { get; }

        internal abstract void Run();
    }
}
