/*
 * Moves the sender to Disposing and disposes the wrapped sender.
 */
namespace hUhK73emYFmktrdaa2
{
    using Email.Contract;
    using KWg7s9isDCLMKvGVY6;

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
