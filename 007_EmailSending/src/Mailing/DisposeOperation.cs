/*
 * Moves the sender to Disposing and disposes the wrapped sender.
 */
namespace Mailing
{
    using Email.Contract;

    internal class DisposeOperation : SenderOperation
    {
        public DisposeOperation(IEmailSender sender)
            : base(sender, EmailSenderState.Disposing)
        {
        }

        internal override void Run()
        {
            this.sender.Dispose();
        }
    }
}
